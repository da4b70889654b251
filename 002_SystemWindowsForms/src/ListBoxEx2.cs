/*
 * Adds drag-to-swap and buffered custom item drawing to a list box. A left press on an item
 * records it. Moving more than 3 pixels while still over that item starts a drag that carries the
 * item index as an int. Dropping on another item raises DragSwapCallback with both indices and
 * moves the tracked selection to the target. Subclasses paint each item through InnerDrawItem into
 * an off-screen buffer, and can use SelectedList to know which indices are highlighted.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace System.Windows.Forms
{
    /// <summary>
    /// Carries an item's index and selection state along with a foreground color that a handler may
    /// replace; only ForeColor can be set from outside.
    /// </summary>
    public class DrawItemForeColorEventArgs : EventArgs
    {
        public DrawItemForeColorEventArgs(int index, Color foreColor, bool isSelected)
        {
            Index = index;
            ForeColor = foreColor;
            IsSelected = isSelected;
        }

        public int Index { get; private set; }
        public Color ForeColor { get; set; }
        public bool IsSelected { get; private set; }
    }

    public abstract class ListBoxEx2 : ListBoxEx
    {
        public event EventHandler<ListBoxItemDragSwapEventArgs> DragSwapCallback;
        /// <summary>
        /// Indices treated as selected by this class, kept apart from the base list box selection;
        /// clicks and drags reset it to a single index.
        /// </summary>
        protected HashSet<int> SelectedList { get; private set; } = new HashSet<int>();

        public ListBoxEx2()
        {
            this.AllowDrop = true;
        }

        protected override void OnClick(EventArgs e)
        {
            base.OnClick(e);
            var mouseEvent = (e as MouseEventArgs);
            if (mouseEvent != null && mouseEvent.Button == MouseButtons.Left)
            {
                var index = IndexFromPoint(mouseEvent.Location);
                if (index >= 0)
                {
                    // A left click on an item replaces the tracked selection with that single
                    // index; clicks on empty space leave it unchanged.
                    SelectedList.Clear();
                    SelectedList.Add(index);
                    this.Refresh();
                }
            }
        }

        /// <summary>
        /// dragStart is set by a left press on an item and cleared when a drag begins or the button
        /// is released.
        /// </summary>
        private bool dragStart;
        private Point downPoint;
        private int dragIndex = -1;

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (e.Button == MouseButtons.Left && dragStart)
            {
                var p = e.Location;
                // Euclidean distance from the press point: a move of (3, 2) gives about 3.6 and
                // starts a drag, while (2, 2) gives about 2.8 and does not.
                var dis = Math.Abs(Math.Sqrt(Math.Pow(p.X - downPoint.X, 2) + Math.Pow(p.Y - downPoint.Y, 2)));

                // The cursor must also still be over the pressed item, so a fast move that leaves
                // it before passing the threshold starts no drag.
                if (dragIndex != -1 && dis > 3 && IndexFromPoint(p) == dragIndex)
                {
                    SelectedList.Clear();
                    SelectedList.Add(dragIndex);
                    this.Refresh();
                    dragStart = false;
                    // DoDragDrop returns only when the drop ends, so dragIndex is reset afterwards
                    // and the next drag needs a new press.
                    this.DoDragDrop(dragIndex, DragDropEffects.Move);
                    dragIndex = -1;
                }
            }
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            if (e == null)
            {
                return;
            }
            if (e.Button == MouseButtons.Left)
            {
                dragIndex = IndexFromPoint(e.Location);
                downPoint = e.Location;
                if (dragIndex >= 0)
                {
                    dragStart = true;
                }
            }
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            this.Refresh();
            dragStart = false;
        }

        protected override void OnDragEnter(DragEventArgs drgevent)
        {
            base.OnDragEnter(drgevent);
            var data = drgevent.Data.GetData(typeof(int));
            if (data == null)
            {
                return;
            }
            // Only data readable as an int gets the Move effect; other drags keep the default
            // effect, and OnDragDrop ignores them.
            if (!int.TryParse(data.ToString(), out int _))
            {
                return;
            }
            drgevent.Effect = DragDropEffects.Move;
        }

        protected override void OnDragDrop(DragEventArgs drgevent)
        {
            base.OnDragDrop(drgevent);
            switch (drgevent.Effect)
            {
                case DragDropEffects.Move:
                    // Drop coordinates arrive in screen space and are converted before the target
                    // item is looked up.
                    var dstPos = this.PointToClient(new Point(drgevent.X, drgevent.Y));
                    var dstIndex = IndexFromPoint(dstPos);
                    if (dstIndex == -1)
                    {
                        return;
                    }
                    if (dstIndex == Items.Count)
                    {
                        return;
                    }
                    if (drgevent.Data.GetData(typeof(int)) == null)
                    {
                        return;
                    }
                    var srcIndex = (int)drgevent.Data.GetData(typeof(int));
                    if (srcIndex == -1)
                    {
                        return;
                    }
                    if (srcIndex == dstIndex)
                    {
                        return;
                    }
                    // The event reports only the indices; this class does not reorder Items
                    // itself, and afterwards it only moves the tracked selection from the source
                    // to the target.
                    DragSwapCallback?.Invoke(this, new ListBoxItemDragSwapEventArgs(srcIndex, dstIndex));
                    if (SelectedList.Contains(srcIndex))
                    {
                        if (SelectedList.Remove(srcIndex))
                        {
                            SelectedList.Add(dstIndex);
                            this.Refresh();
                        }
                    }
                    break;
            }
        }

        protected abstract void InnerDrawItem(DrawItemEventArgs e);


        protected override void OnDrawItem(DrawItemEventArgs e)
        {
            // Each item is drawn into its own buffer the size of its bounds and rendered in one
            // step, which avoids flicker.
            using (var buffer = BufferedGraphicsManager.Current.Allocate(e.Graphics, e.Bounds))
            {
                // .NET's buffer is already offset to e.Bounds; Mono's starts at 0,0.
                if (buffer.Graphics.Transform.IsIdentity)
                    buffer.Graphics.TranslateTransform(-e.Bounds.X, -e.Bounds.Y);
                e = new DrawItemEventArgs(buffer.Graphics, e.Font, e.Bounds, e.Index, e.State);
                // Empty lists and out-of-range indices return before Render, so nothing is drawn
                // for them.
                if (Items.Count == 0)
                {
                    return;
                }
                if (e.Index < 0 || e.Index >= Items.Count)
                {
                    return;
                }
                InnerDrawItem(e);
                buffer.Render();
            }
        }
    }

    /// <summary>
    /// SrcIndex is fixed at construction, while DstIndex can be changed by handlers.
    /// </summary>
    public class ListBoxItemDragSwapEventArgs : EventArgs
    {
        public int SrcIndex { get; private set; }

        public int DstIndex { get; set; }

        public ListBoxItemDragSwapEventArgs(int srcIndex, int dstIndex)
        {
            SrcIndex = srcIndex;
            DstIndex = dstIndex;
        }
    }
}
