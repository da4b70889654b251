namespace System.Windows.Forms
{
    /// <summary>
    /// Represents a <see cref="Panel"/> with opaque effect in child controls.
    /// </summary>
    public class UIOpaquePanel : Panel
    {
        /// <summary>
        /// The field for storing value of <see cref="Alpha"/>. The default value
        /// is 125.
        /// </summary>
        public int alpha = 125;

        #region 属性
        /// <summary>
        /// The alpha value of the color.
        /// </summary>
        public int Alpha
        {
            get => alpha;
            set
            {
                // Values are clamped to 0 to 255 because Color.FromArgb throws for an alpha
                // outside that range.
                if (value < 0) alpha = 0;
                else if (value > 255) alpha = 255;
                else alpha = value;
                // The panel is repainted at once so the new alpha shows without waiting for
                // another paint.
                Invalidate();
            }
        }
        #endregion

        /// <summary>
        /// The constructor.
        /// </summary>
        public UIOpaquePanel() : base()
        {
            // With Opaque set, the background is not erased before painting, so whatever lies
            // behind the panel shows through under the translucent fill.
            SetStyle(ControlStyles.Opaque, true);
            BackColor = Drawing.Color.Black;
        }

        // For transparent effect.
        protected override CreateParams CreateParams
        {
            get
            {
                CreateParams cp = base.CreateParams;
                // Adds the WS_EX_TRANSPARENT extended style, so windows below this panel paint
                // first and its own fill is blended over them.
                cp.ExStyle |= 0x20;

                return cp;
            }
        }

        /// <summary>
        /// Paint the control with custom parameters.
        /// </summary>
        /// <param name="e">Event arguments.</param>
        protected override void OnPaint(PaintEventArgs e)
        {
            // The alpha fill below is drawn over the background image, so the image is dimmed by
            // the same amount.
            base.OnPaint(e);

            // Draw the background image.
            if (BackgroundImage != null)
                e.Graphics.DrawImage(BackgroundImage, 0, 0);

            // Draw the opaque filling rectangle.
            using (Drawing.SolidBrush brush = new Drawing.SolidBrush(
                Drawing.Color.FromArgb(alpha, BackColor)))
                e.Graphics.FillRectangle(brush, 0, 0, Size.Width, Size.Height);

            // Draw the text in the center.
            if (!string.IsNullOrEmpty(Text))
            {
                using (Drawing.SolidBrush brush = new Drawing.SolidBrush(ForeColor))
                using (Drawing.StringFormat format = new Drawing.StringFormat())
                {
                    format.Alignment = Drawing.StringAlignment.Center;
                    format.LineAlignment = Drawing.StringAlignment.Center;

                    // Text is centred within the client area both across and down, drawn after the
                    // fill so it is not dimmed.
                    e.Graphics.DrawString(Text, Font, brush, ClientRectangle, format);
                }
            }
        }
    }
}
