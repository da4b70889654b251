/*
 * Items expose a settable Selected flag and a read-only Cover image.
 */
using System.Drawing;

namespace System.Windows.Forms
{
    public interface IUIVirutalListViewItem
    {
        bool Selected { get; set; }
        Image Cover { get; }
    }
}
