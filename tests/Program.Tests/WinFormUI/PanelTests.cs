/*
 * Snaps hosted panels to a bitmap and samples pixels. UIBorderPanel paints its padding in
 * BorderColor. UIOpaquePanel fills at its clamped Alpha and draws its text. UISeparator keeps its
 * size and empty text even with AutoSize set and text assigned.
 */
using System.Drawing;
using System.Windows.Forms;
using Xunit;

namespace Program.Tests.WinFormUI
{
    [Collection("WinFormUI")]
    public class PanelTests
    {
        [Fact]
        public void BorderPanelDrawsItsPaddingAsTheBorder()
        {
            // With padding of 3 px at the sides and 1 px at the top, x 2 and y 0 are border red,
            // while x 3 and y 1 are already black fill.
            var panel = new UIBorderPanel { Size = new Size(100, 60), Padding = new Padding(3, 1, 3, 1), BorderColor = Color.Red, BackColor = Color.Black };
            using (Ui.Host(panel))
            using (var bitmap = Ui.Snap(panel))
            {
                Assert.Equal(Color.Red.ToArgb(), bitmap.GetPixel(2, 30).ToArgb());
                Assert.Equal(Color.Black.ToArgb(), bitmap.GetPixel(3, 30).ToArgb());
                Assert.Equal(Color.Red.ToArgb(), bitmap.GetPixel(50, 0).ToArgb());
                Assert.Equal(Color.Black.ToArgb(), bitmap.GetPixel(50, 1).ToArgb());
            }
        }

        [Fact]
        public void OpaquePanelFillsAtItsAlphaAndDrawsItsText()
        {
            // Alpha 300 is held to 255, so the fill is plain Navy. The four thin I's give the
            // white text count.
            var panel = new UIOpaquePanel { Size = new Size(100, 60), BackColor = Color.Navy, ForeColor = Color.White, Text = "IIII", Alpha = 300 };
            var separator = new UISeparator { Location = new Point(0, 80), Size = new Size(100, 1), AutoSize = true };
            using (Ui.Host(panel, separator))
            using (var bitmap = Ui.Snap(panel))
            {
                Assert.Equal(255, panel.Alpha);
                Assert.Equal(Color.Navy.ToArgb(), bitmap.GetPixel(5, 5).ToArgb());
                Assert.True(Ui.Count(bitmap, Color.White) > 10);
                // Assigning text keeps the separator at 100x1, and Text reads back empty.
                separator.Text = "text";
                Assert.Equal(new Size(100, 1), separator.Size);
                Assert.Equal("", separator.Text);
            }
        }
    }
}
