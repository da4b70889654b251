/*
 * Draws a ListBox's items itself, one at a time, through OnDrawItem with fixed item heights and no
 * border. Each item is painted into a buffered graphics for its bounds and then rendered to the
 * screen. The painting is background, a selection fill in SelectedBackColor, an optional icon from
 * ImageList, and white text centred vertically with the shared stringFormat.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

namespace System.Windows.Forms
{
    /// <summary>
    /// 列表内容
    /// </summary>
    public class UIListBox : ListBox
    {
        /// <inheritdoc/>
        public UIListBox()
        {
            // OwnerDrawFixed makes the list call OnDrawItem for each item, all with the same
            // height.
            DrawMode = DrawMode.OwnerDrawFixed;
            BorderStyle = System.Windows.Forms.BorderStyle.None;
            stringFormat = new StringFormat();
            stringFormat.LineAlignment = StringAlignment.Center;
        }

        /// <summary>
        /// Shared by every OnDrawItem call and disposed with the control.
        /// </summary>
        StringFormat stringFormat;
        /// <summary>
        /// 左边距
        /// </summary>
        public int MarginLeft { get; set; } = 8;
        ImageList imageList;
        /// <summary>
        /// 获取或设置与此列表关联的图像列表控件。
        /// </summary>
        public ImageList ImageList
        {
            get
            {
                return imageList;
            }

            set
            {
                // Items that repeat the last image when there are more items than images are
                // described in OnDrawItem.
                imageList = value;
                // 改变图片之后重新绘制控件
                this.Refresh();
            }
        }

        /// <summary>
        /// 鼠标选中颜色
        /// </summary>
        public Drawing.Color SelectedBackColor { get; set; } = RootTheme.Theme.SelectedBackColor;

        /// <inheritdoc/>
        protected override void Dispose(bool disposing)
        {
            // The StringFormat is released whatever the value of disposing.
            using (stringFormat) { }
            base.Dispose(disposing);
        }
        /// <inheritdoc/>
        protected override void OnDrawItem(DrawItemEventArgs e)
        {
            //绘制背景和选中的样式
            e.DrawBackground();
            // With an empty list only the default background is drawn.
            if (Items.Count <= 0)
            {
                return;
            }
            Graphics g = e.Graphics;
            bool selected = false;       //标识

            //判断是否被选中
            if ((e.State & DrawItemState.Selected) == DrawItemState.Selected)
            {
                selected = true;
            }
            //绘制双厥缓存，这样不会出现闪烁的问题
            using (BufferedGraphics myBuffer = BufferedGraphicsManager.Current.Allocate(g, e.Bounds))
            {
                // .NET's buffer is already offset to e.Bounds; Mono's starts at 0,0.
                if (myBuffer.Graphics.Transform.IsIdentity)
                    myBuffer.Graphics.TranslateTransform(-e.Bounds.X, -e.Bounds.Y);
                myBuffer.Graphics.Clear(this.BackColor);
                //选中item的绘制
                if (selected)
                {
                    //最原始的GDI绘制方式
                    using (SolidBrush brush = new SolidBrush(SelectedBackColor))
                        myBuffer.Graphics.FillRectangle(brush, e.Bounds);
                }
                //有图片列表时绘制图标和文本
                if ((imageList != null) && (imageList.Images.Count > 0))
                {
                    //确定绘制的Image(避免Index超出Images的总数)
                    int imageIndex = Math.Min(e.Index, imageList.Images.Count - 1);
                    //画图标
                    using (Drawing.Bitmap img = new Drawing.Bitmap(imageList.Images[imageIndex]))
                    {
                        // The icon's X is MarginLeft alone and its Y is the item's top edge.
                        myBuffer.Graphics.DrawImage(img, new Drawing.Point(MarginLeft, e.Bounds.Y));
                        //获取文本绘制的左坐标
                        int x = e.Bounds.X + MarginLeft + img.Width + MarginLeft;
                        //绘制文本区域
                        var textBounds = new Drawing.Rectangle(x, e.Bounds.Y, e.Bounds.Width - x, e.Bounds.Height);
                        //文本绘制
                        myBuffer.Graphics.DrawString(Items[e.Index].ToString(), e.Font, Drawing.Brushes.White, textBounds, stringFormat);
                    }
                }
                else
                {
                    var textBounds = e.Bounds;
                    textBounds.X += MarginLeft;
                    // Text colour is always white here, whatever ForeColor is.
                    myBuffer.Graphics.DrawString(Items[e.Index].ToString(), e.Font, Drawing.Brushes.White, textBounds, stringFormat);
                }
                // Copies the finished item from the buffer onto the list's own Graphics.
                myBuffer.Render();
            }
        }
    }
}
