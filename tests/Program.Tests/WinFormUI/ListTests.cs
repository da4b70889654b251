/*
 * Checks that UICheckBox and UIListBox paint the expected colours, by snapping the hosted control
 * and sampling pixels. UICheckedListBox is driven through a subclass that calls its protected
 * click and drop handlers and exposes its selected-index set. A click in the row's check box ticks
 * the row, and a click on its text selects it. A drop reports a swap and moves the selection.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Xunit;

namespace Program.Tests.WinFormUI
{
    [Collection("WinFormUI")]
    public class ListTests
    {
        /// <summary>
        /// After clicks, the list writes the row state into enabled (ticked) and selected.
        /// </summary>
        class Row : UICheckedListBoxItem
        {
            public string Name;
            public bool enabled { get; set; }
            public bool selected { get; set; }
            public override string ToString() => Name;
        }

        // Clicks and drops as WinForms delivers them to the list.
        class PointerList : UICheckedListBox
        {
            /// <summary>
            /// SelectedList holds row indices.
            /// </summary>
            public HashSet<int> Selection => SelectedList;
            public void ClickAt(Point p) => OnClick(Ui.Left(p));
            public void DropOn(int srcIndex, Point p)
            {
                // DragEventArgs carries screen coordinates, so the client point is converted
                // first. The data is the source row's index.
                var screen = PointToScreen(p);
                OnDragDrop(new DragEventArgs(new DataObject(srcIndex), 0, screen.X, screen.Y, DragDropEffects.Move, DragDropEffects.Move));
            }
        }

        [Fact]
        public void CheckBoxPaintsTheSelectedFillOnlyWhenChecked()
        {
            var box = new UICheckBox { Size = new Size(100, 20), BackColor = Color.Black, SelectedColor = Color.Red };
            using (Ui.Host(box))
            {
                // Pixel (8,10) lies in the box at the left edge. It shows the back colour when
                // unchecked and SelectedColor when checked.
                using (var unchecked_ = Ui.Snap(box))
                    Assert.Equal(Color.Black.ToArgb(), unchecked_.GetPixel(8, 10).ToArgb());
                box.Checked = true;
                using (var checked_ = Ui.Snap(box))
                    Assert.Equal(Color.Red.ToArgb(), checked_.GetPixel(8, 10).ToArgb());
            }
        }

        [Fact]
        public void ListBoxDrawsTheRowIconAndTheSelectedBackground()
        {
            var icons = new ImageList { ImageSize = new Size(16, 16) };
            var icon = new Bitmap(16, 16);
            using (var g = Graphics.FromImage(icon))
                g.Clear(Color.Yellow);
            icons.Images.Add(icon);
            var list = new UIListBox { Size = new Size(150, 100), ItemHeight = 20, BackColor = Color.Black, SelectedBackColor = Color.Blue, ImageList = icons };
            list.Items.Add("first");
            list.Items.Add("second");
            using (Ui.Host(list))
            {
                list.SelectedIndex = 1;
                using (var bitmap = Ui.Snap(list))
                {
                    // With 20 px rows, row 1 spans y 20 to 39. Its icon sits just right of
                    // MarginLeft, and its far side at (140,30) is blue, while row 0 at (140,10)
                    // stays black.
                    Assert.Equal(Color.Yellow.ToArgb(), bitmap.GetPixel(list.MarginLeft + 8, 28).ToArgb());
                    Assert.Equal(Color.Blue.ToArgb(), bitmap.GetPixel(140, 30).ToArgb());
                    Assert.Equal(Color.Black.ToArgb(), bitmap.GetPixel(140, 10).ToArgb());
                }
            }
        }

        [Fact]
        public void CheckedListTicksInTheBoxSelectsOnTheTextAndSwapsOnDrop()
        {
            var rows = new[] { new Row { Name = "a" }, new Row { Name = "b" }, new Row { Name = "c" } };
            var list = new PointerList { Size = new Size(200, 120), ItemHeight = 30 };
            list.Items.AddRange(rows);
            using (Ui.Host(list))
            {
                var checks = new List<ItemCheckEventArgs>();
                list.ItemCheck += (s, e) => checks.Add(e);
                var row1 = list.GetItemRectangle(1);
                // With 30 px rows, this clicks 10 px into row 1, inside its check box. That ticks
                // the row without selecting it and reports Unchecked to Checked for index 1.
                list.ClickAt(new Point(row1.X + 10, row1.Y + 15));
                Assert.True(rows[1].enabled);
                Assert.False(rows[1].selected);
                Assert.Equal(1, checks[0].Index);
                Assert.Equal(CheckState.Checked, checks[0].NewValue);
                Assert.Equal(CheckState.Unchecked, checks[0].CurrentValue);

                // At x = 100 the click lands on row 0's text, which selects it without ticking it.
                // No second ItemCheck is raised.
                list.ClickAt(new Point(100, list.GetItemRectangle(0).Y + 15));
                Assert.True(rows[0].selected);
                Assert.False(rows[0].enabled);
                Assert.Same(rows[0], list.SelectedItem);
                Assert.Single(checks);

                ListBoxItemDragSwapEventArgs swap = null;
                list.DragSwapCallback += (s, e) => swap = e;
                // Dropping row 0 onto row 2 reports source 0 and destination 2. The selection then
                // follows the moved row to index 2.
                list.DropOn(0, new Point(100, list.GetItemRectangle(2).Y + 15));
                Assert.Equal(0, swap.SrcIndex);
                Assert.Equal(2, swap.DstIndex);
                Assert.Equal(new[] { 2 }, list.Selection);
            }
        }
    }
}
