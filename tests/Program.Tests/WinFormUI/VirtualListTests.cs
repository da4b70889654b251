/*
 * A UIVirtualListView subclass draws rows from VItems and asks a UIVirtualCoverDownloadQueue for
 * each row's cover. The first request returns nothing and leads to a later redraw, after which the
 * cached cover comes back. The test also checks the virtual size and selection taken from the
 * items' Selected flags.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace Program.Tests.WinFormUI
{
    [Collection("WinFormUI")]
    public class VirtualListTests
    {
        class Title : IUIVirutalListViewItem
        {
            public bool Selected { get; set; }
            public Image Cover { get; set; }
        }

        // A program's list: it draws each row with the cover the queue has cached.
        class CoverList : UIVirtualListView
        {
            public UIVirtualCoverDownloadQueue Queue;
            public List<int> Drawn = new List<int>();

            /// <summary>
            /// This records a row index only when the queue already has that row's cover, which
            /// shows a redraw after caching.
            /// </summary>
            protected override void DrawMyItem(Graphics g, Rectangle rect, ListViewItem item, ListViewItemStates state)
            {
                var image = Queue.GetImageBy(item.Index, (IUIVirutalListViewItem)item.Tag);
                if (image != null)
                    Drawn.Add(item.Index);
            }
        }

        [Fact]
        public void RowsAreVirtualAndCoversAreCachedThenRedrawn()
        {
            var covers = Enumerable.Range(0, 3).Select(i => new Title { Cover = new Bitmap(4, 4), Selected = i == 2 }).ToList();
            var list = new CoverList { Size = new Size(300, 200) };
            list.Queue = new UIVirtualCoverDownloadQueue(list);
            using (Ui.Host(list))
            {
                // Assigning VItems sets VirtualListSize to 3. GetSelectedItems returns the one
                // item whose Tag is marked Selected.
                list.VItems = covers.Select((c, i) => new ListViewItem("row " + i) { Tag = c }).ToList();
                Assert.Equal(3, list.VirtualListSize);
                Assert.Same(covers[2], list.GetSelectedItems().Single().Tag);

                // The first request for row 1 finds no cached cover. Pumping then waits until row
                // 1 is redrawn with an image, after which the queue returns that same Cover.
                Assert.Null(list.Queue.GetImageBy(1, covers[1]));
                Assert.True(Ui.Pump(() => list.Drawn.Contains(1)));
                Assert.Same(covers[1].Cover, list.Queue.GetImageBy(1, covers[1]));
                list.Queue.Destory();
            }
        }
    }
}
