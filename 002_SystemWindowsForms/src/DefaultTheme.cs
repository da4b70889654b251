using System.Drawing;
using System.Windows.Forms;

namespace LibWinFormUI.Themes
{
    /// <summary>
    /// 默认主题: the dark colours the library's forms paint with (caption 65,70,75 and border
    /// 90,93,95 as in UIFrmDialog), white text, and the blue of UICheckedListBox's selection.
    /// </summary>
    public class DefaultTheme : Theme
    {
        public Color DefaultBackColor { get; } = Color.FromArgb(65, 70, 75);
        public Color DefaultBorderColor { get; } = Color.FromArgb(90, 93, 95);
        public Color DefaultForeColor { get; } = Color.White;
        public Color SelectedBackColor { get; } = Color.FromArgb(0, 120, 215);
        public Color SelectedBorderColor { get; } = Color.FromArgb(0, 95, 215);
        public Color SelectedForeColor { get; } = Color.White;
        public Color DisableColor { get; } = Color.FromArgb(120, 120, 120);
    }
}
