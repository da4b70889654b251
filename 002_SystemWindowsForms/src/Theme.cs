/*
 * Read-only colors for default, selected and disabled states; default and selected each give back,
 * border and fore colors.
 */
using System.Drawing;

namespace System.Windows.Forms
{
    public interface Theme
    {
        Color DefaultBackColor { get; }
        Color DefaultBorderColor { get; }
        Color DefaultForeColor { get; }
        Color SelectedBackColor { get; }
        Color SelectedBorderColor { get; }
        Color SelectedForeColor { get; }
        Color DisableColor { get; }
    }
}
