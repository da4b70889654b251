/*
 * Keeps a TextBox's text limited to the characters in AllowChars and draws a watermark over it
 * while it is empty. The TextChanged handler compares the new text with oldText, the last accepted
 * text. If Check fails, it puts oldText back with itself detached so that the restore does not
 * re-enter, and moves the caret back. The watermark is drawn by OnPaint(null), called after native
 * WM_PAINT and focus messages and from the WaterText setter, straight onto the window.
 */
using System.Linq;

namespace System.Windows.Forms
{
    /// <summary>
    /// 自绘文本
    /// </summary>
    public class UITextBox : TextBox
    {
        /// <inheritdoc/>
        public UITextBox()
        {
            // The filter runs during base.OnTextChanged, before the Invalidate in the override.
            TextChanged += UITextBox_TextChanged;
        }
        private string waterText;

        /// <summary>
        /// 水印文本
        /// </summary>
        public string WaterText
        {
            get { return waterText; }
            set
            {
                waterText = value;
                // Draws the watermark right away when the box is empty; reading Handle in OnPaint
                // creates the window handle if it does not exist yet.
                OnPaint(null);
            }
        }
        /// <summary>
        /// 水印文本颜色
        /// </summary>
        public Drawing.Color WaterTextColor { get; set; } = Drawing.Color.Gray;
        /// <summary>
        /// 记录旧值
        /// </summary>
        private string oldText = string.Empty;

        /// <summary>
        /// 允许的字符串
        /// </summary>
        public string AllowChars { get; set; } = string.Empty;

        /// <summary>
        /// 检查文本是否只包含允许的字符
        /// </summary>
        protected virtual bool Check()
        {
            // An empty AllowChars accepts any text.
            if (string.IsNullOrEmpty(AllowChars))
            {
                return true;
            }
            var text = this.Text;
            for (int i = 0; i < text.Length; i++)
            {
                char c = text[i];
                // Example: with AllowChars "0123456789", "12a" fails at 'a'.
                if (!AllowChars.Contains(c))
                {
                    return false;
                }
            }
            return true;
        }
        /// <summary>
        /// 文本改变时过滤不允许的字符
        /// </summary>
        private void UITextBox_TextChanged(object sender, EventArgs e)
        {

            // Empty text is always accepted and becomes the new baseline.
            if (this.Text == "")
            {
                this.oldText = this.Text;
                return;
            }
            if (this.oldText != this.Text)
            {
                if (!Check())
                {
                    int selectionStart = this.SelectionStart;
                    // When the text grew, the rejected character was inserted before the caret:
                    // oldText "12" plus a typed "a" leaves the caret at 3, and it moves back to 2.
                    if (this.oldText.Length < this.Text.Length)
                    {
                        selectionStart--;
                    }
                    else
                    {
                        selectionStart++;
                    }
                    // Without detaching, setting Text would raise TextChanged and run this handler
                    // again inside itself.
                    this.TextChanged -= UITextBox_TextChanged;
                    this.Text = this.oldText;
                    this.TextChanged += UITextBox_TextChanged;
                    // Setting Text resets the caret, so the adjusted position is restored after
                    // it, never below 0.
                    if (selectionStart < 0)
                    {
                        selectionStart = 0;
                    }
                    this.SelectionStart = selectionStart;
                }
                else
                {
                    this.oldText = this.Text;
                }
            }
        }
        /// <summary>
        /// 绘制
        /// </summary>
        /// <param name="e"></param>
        protected override void OnPaint(PaintEventArgs e)
        {
            // The null argument from WndProc is not raised as a Paint event.
            if (e != null)
                base.OnPaint(e);
            using (var graphics = Drawing.Graphics.FromHwnd(this.Handle))
            {
                var rec = this.ClientRectangle;//剪裁区域
                // The watermark is drawn only on the null-argument path, when the text is empty
                // and WaterText is set.
                if ((string.IsNullOrEmpty(this.Text)) && e == null &&
                    this.Text.Length == 0 && !string.IsNullOrEmpty(waterText))
                {
                    var flags = TextFormatFlags.EndEllipsis | TextFormatFlags.VerticalCenter;
                    if (this.RightToLeft == RightToLeft.Yes)
                    {
                        // In right-to-left mode the watermark is right-aligned and laid out right
                        // to left.
                        flags |= TextFormatFlags.Right | TextFormatFlags.RightToLeft;
                    }
                    // EndEllipsis trims a watermark that is wider than the client area.
                    TextRenderer.DrawText(graphics, waterText, this.Font, rec, this.WaterTextColor, flags);
                }
            }
        }
        /// <summary>
        /// 重写提示
        /// </summary>
        /// <param name="m"></param>
        protected override void WndProc(ref Message m)
        {
            // Base handles the message first so the native painting is done before the watermark
            // is drawn on top.
            base.WndProc(ref m);

            switch (m.Msg)
            {
                // The three cases fall through to one call, so painting, gaining focus and losing
                // focus all redraw the watermark.
                case 0xF: // WM_PAINT

                case 0x7: // WM_SETFOCUS

                case 0x8: // WM_KILLFOCUS
                    OnPaint(null);
                    break;
            }
        }
        /// <inheritdoc/>
        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);
            // Invalidating leads to a WM_PAINT, which WndProc turns into a watermark redraw that
            // shows or hides it to match the new text.
            this.Invalidate();
        }
    }
}
