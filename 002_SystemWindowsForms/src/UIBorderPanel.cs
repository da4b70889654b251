namespace System.Windows.Forms
{
    /// <summary>
    /// Represents a <see cref="Panel"/> with border and can be paint in designer.
    /// </summary>
    public class UIBorderPanel : Panel
    {
        #region 属性

        /// <summary>
        /// Gets or sets the border color.
        /// </summary>
        public Drawing.Color? BorderColor { get; set; }

        /// <summary>
        /// Gets or sets the border style.
        /// </summary>
        public ButtonBorderStyle DrawBorderStyle { get; set; } = ButtonBorderStyle.Solid;

        #endregion

        // The constructor.
        public UIBorderPanel() : base()
        {
            // Override the default border color.
            BorderColor = RootTheme.Theme.DefaultBorderColor;
        }

        // Overriden methods.
        #region Overriden methods

        /// <summary>
        /// Implement custom paint.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            // The base paint runs first so the border is drawn over the background.
            base.OnPaint(e);

            // Draw border if the border color is not null.
            if (BorderColor.HasValue)
                GDIExt.DrawBorder(e.Graphics, ClientRectangle, BorderColor.Value,
                    Padding.Left, Padding.Top, Padding.Right, Padding.Bottom,DrawBorderStyle);
        }

        /// <summary>
        /// Override OnSizeChanged to render the panel.
        /// </summary>
        protected override void OnSizeChanged(EventArgs e)
        {
            // Without this, resizing repaints only the newly exposed area and the old border edges
            // stay on screen.
            base.OnSizeChanged(e);

            // Use invalidate to re-render this panel.
            this.Invalidate();
        }

        #endregion
    }
}
