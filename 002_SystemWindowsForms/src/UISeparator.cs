namespace System.Windows.Forms
{
    /// <summary>
    /// Represents a separator with infinity length.
    /// 
    /// It looks like a line separator, but actually a <see cref="Label"/>
    /// with no text.
    /// </summary>
    public class UISeparator : Label
    {
        #region 属性
        /// <summary>
        /// Always false.
        /// </summary>
        public override bool AutoSize
        {
            // Reads always return false, and writes always pass false, so the label never resizes
            // to fit its text.
            get => false;
            set => base.AutoSize = false;
        }

        /// <summary>
        /// Always empty.
        /// </summary>
        public override string Text => "";
        #endregion 

        // The constructor.
        public UISeparator() : base()
        {
            // These settings are in place before the control is first laid out; the overridden
            // Text always reads as empty, so no text is shown.
            AutoSize = false;
            Text = "";
            BackColor = Drawing.Color.Black;
        }
    }
}
