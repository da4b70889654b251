using System;
using System.Diagnostics;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace Program.Tests.WinFormUI
{
    // The WinForms tests make windows and pump their messages, so they run one at a time.
    [CollectionDefinition("WinFormUI", DisableParallelization = true)]
    public class WinFormUICollection { }

    static class Ui
    {
        // A shown form holding the controls, so they have handles and sizes as in a program.
        public static Form Host(params Control[] controls)
        {
            var form = new Form { ClientSize = new Size(640, 420), StartPosition = FormStartPosition.Manual };
            form.Controls.AddRange(controls);
            form.Show();
            Application.DoEvents();
            return form;
        }

        public static bool Pump(Func<bool> until, int ms = 4000)
        {
            var watch = Stopwatch.StartNew();
            while (!until() && watch.ElapsedMilliseconds < ms)
            {
                Application.DoEvents();
                Thread.Sleep(10);
            }
            return until();
        }

        public static Bitmap Snap(Control control)
        {
            var bitmap = new Bitmap(control.Width, control.Height);
            control.DrawToBitmap(bitmap, new Rectangle(Point.Empty, control.Size));
            return bitmap;
        }

        // Pixels near the colour (anti-aliased text is not exact).
        public static int Count(Bitmap bitmap, Color color)
        {
            int n = 0;
            for (int x = 0; x < bitmap.Width; x++)
                for (int y = 0; y < bitmap.Height; y++)
                {
                    var p = bitmap.GetPixel(x, y);
                    if (Math.Abs(p.R - color.R) + Math.Abs(p.G - color.G) + Math.Abs(p.B - color.B) < 90)
                        n++;
                }
            return n;
        }

        public static MouseEventArgs Left(int x, int y) => new MouseEventArgs(MouseButtons.Left, 1, x, y, 0);

        public static MouseEventArgs Left(Point p) => Left(p.X, p.Y);
    }
}
