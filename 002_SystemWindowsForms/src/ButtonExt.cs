/*
 * Applies the border, background and text colours of a ButtonFlatStyle to a button in one call. A
 * null button is ignored.
 */
using System.Drawing;
using System.Windows.Forms;

namespace System.Windows.Forms
{
    public static class ButtonExt
    {
        public static void SetFlatStyle(this Button btn, ButtonFlatStyle style)
        {
            if (btn == null)
                return;
            // FlatStyle is forced to Flat because the FlatAppearance border settings are used only
            // by flat buttons.
            btn.FlatStyle = FlatStyle.Flat;
            btn.FlatAppearance.BorderColor = style.BorderColor;
            btn.FlatAppearance.BorderSize = style.BorderSize;
            btn.BackColor = style.BackColor;
            btn.ForeColor = style.ForeColor;
        }
    }

    public struct ButtonFlatStyle
    {
        public int BorderSize { get; set; }
        public Color BorderColor { get; set; }
        public Color BackColor { get; set; }
        public Color ForeColor { get; set; }
    }
}
