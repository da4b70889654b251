/*
 * Owner-drawn list box whose items carry their own check and selection flags. Each row is painted
 * as a checkbox square on the left with the text beside it. A click inside that square toggles the
 * check; a click elsewhere makes the clicked item the only selected one. Drawing and hit-testing
 * both use getCheckedRect, so the painted box and the clickable box always match.
 */
using System.Drawing;
using System.Windows.Forms;

namespace System.Windows.Forms
{
    public class UICheckedListBox : ListBoxEx2
    {
        public event ItemCheckEventHandler ItemCheck;
        protected override void InnerDrawItem(DrawItemEventArgs e)
        {
            Graphics g = e.Graphics;
            Rectangle rect = e.Bounds;
            int index = e.Index;
            if (index == -1) { return; }
            UICheckedListBoxItem item = Items[index] as UICheckedListBoxItem;
            // Selection comes from the item's own flag, which OnClick maintains, not from the list
            // box's selected state.
            var selected = item.selected;
            //背景
            GDIExt.FillRectangle(g, this.BackColor, rect);
            //计算checkbox的区域，和item区域
            Rectangle rect_checked = getCheckedRect(rect);
            Rectangle rect_text = rect;
            // The text area starts two pixels right of the box. For bounds at X 0 and width 200,
            // with a 20-pixel box at X 2, the text starts at X 24 and is 178 wide.
            rect_text.X = rect_checked.Right + 2;
            rect_text.Width = rect.Width - (rect_checked.Right - rect.Left);
            //画checkbox边框
            GDIExt.DrawRectangle(g, Color.Black, rect_checked);
            // A checked item (the enabled flag) gets a blue fill and a white tick drawn as two
            // line segments at fixed pixel offsets inside the box.
            if (item.enabled)
            {
                GDIExt.FillRectangle(g, Color.FromArgb(0, 95, 215), rect_checked);
                using (Pen pen = new Pen(Color.White, 1.5f))
                {
                    GDIExt.SetHighQuality(g);
                    g.DrawLine(pen, new Point(rect_checked.X + 3, rect_checked.Y + 10), new Point(rect_checked.X + 8, rect_checked.Y + 12));
                    g.DrawLine(pen, new Point(rect_checked.X + 8, rect_checked.Y + 12), new Point(rect_checked.X + 14, rect_checked.Y + 2));
                    GDIExt.SetDefaultQuality(g);
                }
            }

            if (selected)
            {
                GDIExt.FillRectangle(g, Color.FromArgb(0, 120, 215), rect_text);
            }
            using (StringFormat sft = new StringFormat())
            {
                sft.LineAlignment = StringAlignment.Center;
                GDIExt.DrawString(g, item?.ToString() ?? "", this.Font, selected ? Color.White : Color.Black, rect_text, sft);
            }
        }
        /// <summary>
        /// 获得多选框的区域
        /// </summary>
        private Rectangle getCheckedRect(Rectangle rect)
        {
            Rectangle rect_checked = rect;

            // Inflating by -5 vertically moves the top down 5 and shrinks the height by 10, and
            // the width is then set to that height, so a 30-pixel row gives a 20 by 20 square at
            // X+2, Y+5.
            rect_checked.Inflate(0, -5);
            rect_checked.Width = rect_checked.Height;
            rect_checked.X += 2;
            return rect_checked;
        }
        protected override void OnClick(EventArgs e)
        {
            base.OnClick(e);
            // Only clicks that arrive with mouse coordinates are handled; other click events
            // return here.
            MouseEventArgs mouse = e as MouseEventArgs;
            if (mouse == null) { return; }
            int index = this.IndexFromPoint(mouse.Location);
            if (index == -1) { return; }
            UICheckedListBoxItem item = Items[index] as UICheckedListBoxItem;
            Rectangle rect = GetItemRectangle(index);
            Rectangle rect_checked = getCheckedRect(rect);
            if (rect_checked.Contains(mouse.Location))
            {
                item.enabled = !item.enabled;
                this.Invalidate();
                // The item has already been toggled, so the event reports the new state as the new
                // value and the opposite state as the current one.
                ItemCheck?.Invoke(this, new ItemCheckEventArgs(index, item.enabled ? CheckState.Checked : CheckState.Unchecked, item.enabled ? CheckState.Unchecked : CheckState.Checked));
            }
            else
            {
                // Clearing every other item's flag leaves only the clicked item marked as selected
                // for drawing.
                foreach (var obj in Items)
                {
                    var other = obj as UICheckedListBoxItem;
                    if (other != null)
                    {
                        other.selected = item == other;
                    }
                }
                this.SelectedItem = item;
                this.Invalidate();
            }
        }
        public void SetItemChecked(int index, bool chk)
        {
            // Indexes at or past the item count are ignored, and changing the check here raises no
            // ItemCheck event.
            if (Items.Count > index)
            {
                (Items[index] as UICheckedListBoxItem).enabled = chk;
                this.Invalidate();
            }
        }
    }
}
