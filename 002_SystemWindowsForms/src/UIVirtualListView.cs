/*
 * Abstract owner-drawn ListView in virtual mode whose rows come from the VItems list. Assigning
 * that list resets VirtualListSize, the retrieve handler hands out its entries by index, and each
 * paint goes to the subclass's DrawMyItem. GetSelectedItems reads selection from the wrapper
 * stored in each item's Tag rather than from the control.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Text;
using System.Windows.Forms;

namespace System.Windows.Forms
{
    /// <summary>
    /// 使用listview绘制虚拟，相对于grid，其GDI占用会大很多
    /// 1、首先Listview绘制会卡顿，
    /// 2、listview控件的游标滚动会不正常
    /// 3、listview的绘制高度计算会不正常，始终失效，会出错
    /// </summary>
    public abstract class UIVirtualListView : ListView
    {
        private List<ListViewItem> vitems = null;


        public UIVirtualListView()
        {
            this.View = View.LargeIcon;
            MultiSelect = false;
            FullRowSelect = true;
            HeaderStyle = ColumnHeaderStyle.None;
            // OwnerDraw routes painting to OnDrawItem, and VirtualMode makes the control request
            // every row through OnRetrieveVirtualItem.
            OwnerDraw = true;
            VirtualMode = true;
            this.DoubleBuffered = true;
            UseCompatibleStateImageBehavior = false;
            this.vitems = new List<ListViewItem>();
        }
        protected override void OnRetrieveVirtualItem(RetrieveVirtualItemEventArgs e)
        {
            base.OnRetrieveVirtualItem(e);
            if (e.Item == null)
            {
                if (this.VItems != null && e.ItemIndex < this.VItems.Count)
                {
                    e.Item = this.VItems[e.ItemIndex];
                }
                // An index past the list gets an empty placeholder, because a virtual ListView
                // must receive an item for each index it asks for.
                if (e.Item == null)
                {
                    e.Item = new ListViewItem("");
                }
            }
        }


        public IList<ListViewItem> GetSelectedItems()
        {
            IList<ListViewItem> selItems = null;
            // Outside virtual mode an empty list is returned.
            if (this.VirtualMode)
            {
                selItems = new List<ListViewItem>();
                foreach (var item in this.vitems)
                {
                    var wrapper = item.Tag as IUIVirutalListViewItem;
                    if (wrapper != null && wrapper.Selected)
                    {
                        selItems.Add(item);
                    }
                }
                return selItems;
            }
            else
            {
                selItems = new List<ListViewItem>();
            }
            return selItems;
        }

        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public List<ListViewItem> VItems
        {
            get => vitems;
            set
            {
                this.BeginUpdate();
                vitems = value;
                // A null list sets the size to 0; BeginUpdate and EndUpdate hold off repainting
                // while the size changes.
                VirtualListSize = vitems?.Count ?? 0;
                this.EndUpdate();
            }
        }


        protected override void OnDrawItem(DrawListViewItemEventArgs e)
        {
            DrawMyItem(e.Graphics, e.Bounds, e.Item, e.State);
        }

        protected abstract void DrawMyItem(Graphics g, Rectangle rect, ListViewItem item, ListViewItemStates state);

        protected void DrawText(Graphics g, Rectangle rect, string text, Font font, Color color, StringFormatFlags stringFormatFlags = StringFormatFlags.NoWrap, StringTrimming stringTrimming = StringTrimming.EllipsisCharacter)
        {
            var sz = g.MeasureString(text, font);
            // The height is raised to at least the measured text height so the first line is not
            // clipped, while the width stays fixed so NoWrap text is trimmed with an ellipsis.
            var h = Math.Max(rect.Height, sz.Height);
            rect.Height = (int)h;
            using (System.Drawing.StringFormat sft = new StringFormat(stringFormatFlags))
            {
                sft.Trimming = stringTrimming;
                sft.Alignment = StringAlignment.Near;
                sft.LineAlignment = StringAlignment.Near;
                using (var brush = new SolidBrush(color))
                {
                    g.DrawString(text, font, brush, rect, sft);
                }
            }
        }


    }
}
