namespace System.Windows.Forms
{
    /// <summary>
    /// 弹出层: shows one content control in a borderless popup window that fills it. It does not
    /// close by itself on a click elsewhere; its owner closes it.
    /// </summary>
    public class UIPopup : ToolStripDropDown
    {
        private ToolStripControlHost host;

        public Control Content { get; private set; }

        public UIPopup(Control content)
        {
            Content = content;
            AutoSize = false;
            AutoClose = false;
            DropShadowEnabled = false;
            Padding = Padding.Empty;
            host = new ToolStripControlHost(content)
            {
                AutoSize = false,
                Margin = Padding.Empty,
                Padding = Padding.Empty,
            };
            Items.Add(host);
            Size = content.Size;
        }

        /// <summary>
        /// The content follows the popup's size.
        /// </summary>
        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            if (host != null)
                host.Size = Size;
        }
    }
}
