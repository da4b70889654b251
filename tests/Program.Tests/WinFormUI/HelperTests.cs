/*
 * Checks the extension helpers for control collections, combo boxes, number clamping and rounding,
 * centring and rounded regions, colour and image drawing, and the icon-font image factory. Each
 * test builds its own controls and checks the helpers' results against hand-worked values. The
 * collection attribute makes these tests run one at a time with the other window tests. The tests
 * share no state.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace Program.Tests.WinFormUI
{
    [Collection("WinFormUI")]
    public class HelperTests
    {
        [Fact]
        public void ControlsAreFoundByExactTypeAndBySize()
        {
            var inner = new UIButton { Size = new Size(20, 20) };
            var blank = new UIBlankButton { Size = new Size(20, 20) };
            var panel = new Panel { Size = new Size(100, 100) };
            panel.Controls.Add(inner);
            var form = new Form();
            // The form's top level is, in order, panel, blank and a 50x50 button at (200,200), and
            // inner sits inside panel.
            form.Controls.AddRange(new Control[] { panel, blank, new UIButton { Location = new Point(200, 200), Size = new Size(50, 50) } });

            // With recursion, both inner (inside panel) and the top-level button count. Without
            // recursion, only the top-level one counts. blank is not counted in either case.
            Assert.Equal(2, form.Controls.FindControlsByType(typeof(UIButton), true).Count);
            Assert.Single(form.Controls.FindControlsByType(typeof(UIButton), false));
            // The flattened list puts a child ahead of its parent, so inner comes before panel.
            Assert.Equal(new Control[] { inner, panel }, form.Controls.ToList(true).Take(2));
            // (30,30) lies inside panel's 100x100 but outside blank's 20x20 at the origin. inner,
            // being nested, is not a top-level candidate.
            Assert.Equal(new Control[] { panel }, form.Controls.FindControlsByPosition(new Point(30, 30)));
            // (210,210) falls inside the button spanning 200 to 250.
            Assert.Equal(new Control[] { form.Controls[2] }, form.Controls.FindControlsByPosition(new Point(210, 210)));
            var stepped = new System.Collections.Generic.List<Control>();
            // From index 0 below 3 in steps of 2, this visits indices 0 and 2 (panel and the large
            // button). The predicate overload on the next line visits the same two.
            form.Controls.For(0, 3, 2, stepped.Add);
            form.Controls.For(0, i => i < 3, 2, stepped.Add);
            Assert.Equal(new[] { panel, form.Controls[2], panel, form.Controls[2] }, stepped);
            // RemoveAll hands back what it took out. The next assertion shows that removal leaves
            // the control undisposed.
            Assert.Same(blank, form.Controls.RemoveAll(c => c is UIBlankButton).Single());
            Assert.False(blank.IsDisposed);
            form.Dispose();
        }

        [Fact]
        public void ComboBoxPicksTheFirstMatchOrItemZero()
        {
            var combo = new UIComboBox();
            // Index 0 holds an int, so a string predicate has to skip it rather than fail on it.
            combo.Items.AddRange(new object[] { 1, "720p", "1080p", "1080i" });
            // "1080p" at index 2 is the first match. "1080i" at 3 is not reached.
            Assert.Equal(2, combo.SelectWhere<string>(s => s.StartsWith("1080")));
            // With no match, the default falls back to item 0.
            Assert.Equal(0, combo.SelectWhere<string>(s => s == "4k"));
            // Passing false turns the fallback off, so both the result and SelectedIndex are -1.
            Assert.Equal(-1, combo.SelectWhere<string>(s => s == "4k", false));
            Assert.Equal(-1, combo.SelectedIndex);
            Assert.Equal(2, combo.SetItemsAndSelectWhere(new[] { "a", "b", "b" }, s => s == "b"));
        }

        [Fact]
        public void RangeRoundingAndCentring()
        {
            // CheckRange clamps between its two bounds given in either order: 15 becomes 10, -5
            // becomes 0, and a range of (4,4) forces 4.
            Assert.Equal(10, 15.CheckRange(10, 0));
            Assert.Equal(0, (-5).CheckRange(10, 0));
            Assert.Equal(7, 7.CheckRange(10, 0));
            Assert.Equal(4, 9.CheckRange(4, 4));
            Assert.Equal((byte)100, ((byte)200).CheckRange((byte)0, (byte)100));
            // The byte overload also accepts the bounds reversed: 3 against (100,10) rises to 10.
            Assert.Equal((byte)10, ((byte)3).CheckRange((byte)100, (byte)10));
            // Halves round upward: 2.5 gives 3 and -2.5 gives -2.
            Assert.Equal(3, 2.5.RoundEx());
            Assert.Equal(-2, (-2.5).RoundEx());
            Assert.True(5.InRange(5, 6));

            var parent = new Panel { Size = new Size(100, 60) };
            var child = new Panel { Size = new Size(40, 20) };
            // Centring gives ((100-40)/2, (60-20)/2) = (30,20).
            child.SetCenter(parent);
            Assert.Equal(new Point(30, 20), child.Location);
            // Only the LeftTop and RightBottom corners are rounded, so pixels (0,0) and (39,19)
            // fall outside the region while the other two corners stay.
            child.SetRaduis(10, UICornerRadiusSides.LeftTop | UICornerRadiusSides.RightBottom);
            Assert.False(child.Region.IsVisible(0, 0));
            Assert.True(child.Region.IsVisible(39, 0));
            Assert.True(child.Region.IsVisible(0, 19));
            Assert.False(child.Region.IsVisible(39, 19));
            Assert.Equal((int)Math.Round(10 * UIDPI.X), 10.ScaleWidth());
        }

        [Fact]
        public void DrawingHelpers()
        {
            // Each channel is multiplied by 1.2 and capped: 250 gives 300, capped to 255; 100
            // gives 120; 50 gives 60. The alpha of 128 comes back as opaque.
            Assert.Equal(Color.FromArgb(255, 120, 60), Color.FromArgb(128, 250, 100, 50).Brighten(1.2f));

            var square = new Bitmap(20, 20);
            using (var g = Graphics.FromImage(square))
                g.Clear(Color.Red);
            // Cutting the ellipse clears the corner pixel to transparent and keeps the red centre.
            using (var round = (Bitmap)UIHelper.CutEllipse(square, new Rectangle(0, 0, 20, 20)))
            {
                Assert.Equal(0, round.GetPixel(0, 0).A);
                Assert.Equal(Color.Red.ToArgb(), round.GetPixel(10, 10).ToArgb());
            }

            var button = new Button();
            // Hosting gives the button a handle, which the flat style and the repaint need.
            using (Ui.Host(button))
            {
                button.SetFlatStyle(new ButtonFlatStyle { BorderSize = 2, BorderColor = Color.Red, BackColor = Color.Black, ForeColor = Color.White });
                Assert.Equal(FlatStyle.Flat, button.FlatStyle);
                Assert.Equal(2, button.FlatAppearance.BorderSize);
                int paints = 0;
                button.Paint += (s, e) => paints++;
                // Freezing and then unfreezing must lead to a repaint. The message pump runs until
                // the Paint count rises or the timeout passes.
                UIHelper.FreezeControl(button, true);
                UIHelper.FreezeControl(button, false);
                Assert.True(Ui.Pump(() => paints > 0));
            }
        }

        [Fact]
        public void IconImagesComeFromBothIconFonts()
        {
            using (var up = (Bitmap)FontImageHelper.CreateImage(61702, 16, Color.Black))
            using (var down = (Bitmap)FontImageHelper.CreateImage(61703, 16, Color.Black))
            using (var check = (Bitmap)FontImageHelper.CreateImage(FontElegantIcons.icon_check, 16, Color.Black, ImageFont.Elegant))
            {
                // The spread of ink in each row that has any: an angle up widens downwards, an
                // angle down narrows (a missing glyph's box would not).
                int[] Rows(Bitmap b) => Enumerable.Range(0, 16)
                    .Select(y => Enumerable.Range(0, 16).Where(x => b.GetPixel(x, y).A > 128).ToList())
                    .Where(xs => xs.Count > 0).Select(xs => xs.Max() - xs.Min() + 1).ToArray();
                Assert.True(Rows(up).First() < Rows(up).Last());
                Assert.True(Rows(down).First() > Rows(down).Last());
                // The ink sum is the total of the row widths. A blank image gives 0 and a solid
                // 16x16 box gives 256, so a real glyph lands between the bounds.
                Assert.InRange(Rows(check).Sum(), 10, 100);
            }
        }
    }
}
