/*
 * Lists popup placement choices; each value is a distinct single bit, with MousePosition at 0x800
 * above the nine grid positions.
 */
namespace System.Windows.Forms
{
    public enum PopupShowType
    {
        MousePosition = 0x800,
        TopLeft = 0x01,
        TopCenter = 0x02,
        TopRight = 0x04,
        MiddleLeft = 0x10,
        MiddleCenter = 0x20,
        MiddleRight = 0x40,
        BottomLeft = 0x100,
        BottomCenter = 0x200,
        BottomRight = 0x400
    }
}
