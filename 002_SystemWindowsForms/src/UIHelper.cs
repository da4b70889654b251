/*
 * Holds static drawing and window helpers used by the custom controls. They build
 * rounded-rectangle paths, measure and centre text with a screen Graphics, brighten colours, crop
 * images to ellipses and turn images into cursors. FreezeControl pairs a freeze call with a later
 * thaw call. It records each frozen control in a static dictionary and sends message 0xb with
 * wParam 0 on freeze and 1 on thaw. The dictionary entry is removed on thaw or when the control is
 * disposed.
 */
using System.Runtime.InteropServices;
using System.Collections.Generic;

namespace System.Windows.Forms
{
    /// <summary>
    /// UI辅助类
    /// </summary>
    public static class UIHelper
    {
        /// <summary>
        /// Holds frozen controls; only true is ever stored, and an entry is removed on thaw or
        /// dispose.
        /// </summary>
        private static Dictionary<Control, bool> m_lstFreezeControl = new Dictionary<Control, bool>();

        /// <summary>
        /// UI的辅助函数：得到一个圆角方框的路径
        /// </summary>
        /// <param name="width"></param>
        /// <param name="height"></param>
        /// <param name="c"></param>
        /// <returns></returns>
        public static Drawing.Drawing2D.GraphicsPath GetBorderGraphicsPath(int width, int height, int c)
        {
            // c is the width and height of each corner's arc box, so each corner's radius is c/2.
            Drawing.Drawing2D.GraphicsPath graphicsPath = new Drawing.Drawing2D.GraphicsPath();
            Drawing.Rectangle rect = new Drawing.Rectangle(0, 0, width, height);
            Drawing.Rectangle rectangle = new Drawing.Rectangle(rect.Location, new Drawing.Size(c, c));
            // The arcs run clockwise: top-left from 180 degrees, then top-right, bottom-right and
            // bottom-left; CloseFigure joins them with straight edges.
            graphicsPath.AddArc(rectangle, 180f, 90f);
            // Example: for 100 by 40 with c 10, the corner boxes sit at (0,0), (90,0), (90,30) and
            // (0,30).
            rectangle.X = rect.Right - c;
            graphicsPath.AddArc(rectangle, 270f, 90f);
            rectangle.Y = rect.Bottom - c;
            graphicsPath.AddArc(rectangle, 0f, 90f);
            rectangle.X = rect.Left;
            graphicsPath.AddArc(rectangle, 90f, 90f);
            graphicsPath.CloseFigure();
            return graphicsPath;
        }
        /// <summary>
        /// 根据字体测量指定字符串的大小
        /// </summary>
        /// <param name="text">测量的字符</param>
        /// <param name="font">用来测量的字体</param>
        public static Drawing.SizeF MeasureString(string text, Drawing.Font font)
        {
            // A screen Graphics from FromHwnd(IntPtr.Zero) lets text be measured without a control
            // handle, at the screen's DPI.
            using (Drawing.Graphics g = Drawing.Graphics.FromHwnd(IntPtr.Zero))
            {
                return g.MeasureString(text, font);
            }
        }
        /// <summary>
        /// 根据字体测量指定字符串的大小
        /// </summary>
        /// <param name="text">测量的字符</param>
        /// <param name="font">用来测量的字体</param>
        /// <param name="localtion">表示字符绘图的参照点</param>
        public static Drawing.SizeF MeasureString(string text, Drawing.Font font, Drawing.Point localtion, Drawing.StringFormat stringFormat)
        {
            using (Drawing.Graphics g = Drawing.Graphics.FromHwnd(IntPtr.Zero))
            {
                return g.MeasureString(text, font, localtion, stringFormat);
            }
        }
        /// <summary>
        /// 在控件中居中显示指定字符串
        /// </summary>
        /// <param name="text">居中的字符串,必须参数</param>
        /// <param name="font">字体,必须参数</param>
        /// <param name="rect">客户区域,必须参数</param>
        /// <returns>计算完的坐标点</returns>
        public static Drawing.Point CalcTextInCenterPos(string text, Drawing.Font font, Drawing.Rectangle rect)
        {
            Drawing.SizeF txtSize = MeasureString(text, font);
            // Example: rect (10, 0, 100, 30) and text measuring 40 by 14 give x 10 + 30 = 40 and y
            // 8; the int cast truncates fractions.
            float x = rect.X + (rect.Width - txtSize.Width) / 2;
            float y = rect.Y + (rect.Height - txtSize.Height) / 2;
            return new Drawing.Point((int)x, (int)y);
        }
        /// <summary>
        /// 颜色变亮度
        /// </summary>
        /// <param name="c">颜色</param>
        /// <param name="brightness">亮度值</param>
        /// <returns>转换完成的颜色</returns>
        public static Drawing.Color Brighten(this Drawing.Color c, float brightness)
        {
            // Channels above 255 are capped after scaling; a negative brightness gives negative
            // channels, which Color.FromArgb rejects with ArgumentException.
            int red = checked((int)Math.Round(c.R * brightness));
            int green = checked((int)Math.Round(c.G * brightness));
            int blue = checked((int)Math.Round(c.B * brightness));
            if (red > 255)
            {
                red = 255;
            }
            if (green > 255)
            {
                green = 255;
            }
            if (blue > 255)
            {
                blue = 255;
            }
            // The three-argument FromArgb gives an opaque colour, so the input's alpha is not
            // carried over.
            return Drawing.Color.FromArgb(red, green, blue);
        }

        /// <summary>
        /// 冻结或解冻指定控件重绘
        /// </summary>
        /// <param name="control"></param>
        public static void FreezeControl(Control control, bool blnToFreeze, bool redraw = true)
        {

            if (blnToFreeze)
            {
                if (control.IsHandleCreated && control.Visible && !control.IsDisposed)
                {
                    // This reduces to "not already frozen", so a second freeze sends no second
                    // message and adds no second Disposed handler.
                    if (!m_lstFreezeControl.ContainsKey(control) || (m_lstFreezeControl.ContainsKey(control) && m_lstFreezeControl[control] == false))
                    {
                        m_lstFreezeControl[control] = true;
                        control.Disposed += control_Disposed;
                        // wParam 0 here and 1 on thaw; only a control with a created handle that
                        // is visible and not disposed is frozen.
                        SendMessage(control.Handle, 0xb, 0, 0);
                    }
                }
            }
            else
            {
                /* Resume painting of control */
                if (!control.IsDisposed)
                {
                    // A thaw is applied only to a control recorded by FreezeControl; for any other
                    // control nothing is sent.
                    if (m_lstFreezeControl.ContainsKey(control) && m_lstFreezeControl[control] == true)
                    {
                        m_lstFreezeControl.Remove(control);
                        control.Disposed -= control_Disposed;
                        SendMessage(control.Handle, 0xb, 1, 0);
                        if (redraw)
                        {
                            // Invalidate(true) also repaints child controls.
                            control.Invalidate(true);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// 冻结的控件释放时移除记录
        /// </summary>
        private static void control_Disposed(object sender, EventArgs e)
        {
            // Any exception raised while removing the entry is swallowed so that control disposal
            // goes on.
            try
            {
                if (m_lstFreezeControl.ContainsKey((Control)sender))
                {
                    var ctrl = (Control)sender;
                    if (ctrl != null)
                    {
                        m_lstFreezeControl.Remove(ctrl);
                    }
                }
            }
            catch { }
        }

        /// <summary>
        /// The return value of SendMessage is ignored by both callers.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "SendMessageA", CharSet = CharSet.Ansi, SetLastError = true, ExactSpelling = true)]
        private static extern int SendMessage(IntPtr hwnd, int wMsg, int wParam, int lParam);
        /// <summary>
        /// 剪裁成圆形
        /// </summary>
        /// <param name="img">剪裁的图片</param>
        /// <param name="rec">剪裁的区域</param>
        /// <param name="size">转换后的图片大小</param>
        /// <returns></returns>
        public static Drawing.Image CutEllipse(Drawing.Image img, Drawing.Rectangle rec, Drawing.Size? size = null)
        {
            if (img == null)
            {
                // A null image returns null rather than throwing.
                return default(Drawing.Image);
            }
            if (size == null)
            {
                size = new Drawing.Size(img.Width, img.Height);
            }
            var image = new Drawing.Bitmap(size.Value.Width, size.Value.Height);
            using (Drawing.Graphics graphics = Drawing.Graphics.FromImage(image))
            {
                using (Drawing.TextureBrush brush = new Drawing.TextureBrush(img, Drawing.Drawing2D.WrapMode.Clamp, rec))
                {
                    // The brush shows only rec, and this scale stretches rec to the output size;
                    // for example, a 100 by 100 rec into a 50 by 50 result scales by 0.5.
                    brush.ScaleTransform((float)image.Width / rec.Width, (float)image.Height / rec.Height);
                    graphics.SmoothingMode = Drawing.Drawing2D.SmoothingMode.AntiAlias;
                    // The ellipse fills the output bounds, so pixels outside it stay transparent;
                    // the caller owns the returned Bitmap.
                    graphics.FillEllipse(brush, new Drawing.Rectangle(Drawing.Point.Empty, size.Value));
                }
            }
            return image;
        }
        /// <summary>
        /// 将指定图片转换为光标
        /// </summary>
        /// <param name="cursor"></param>
        /// <param name="hotPoint"></param>
        /// <returns></returns>
        public static Cursor Converter2Cursor(Drawing.Image cursor, Drawing.Point hotPoint)
        {
            Cursor cor = null;
            // The bitmap is sized so the image's hotPoint lands at the bitmap centre, the default
            // hotspot of a cursor made from an icon; a 32x32 image with hot (0,0) gives 64x64 with
            // the image at (32,32), and with hot (8,4) the image at (24,28).
            using (Drawing.Bitmap bitmap = new Drawing.Bitmap(cursor.Width * 2, cursor.Height * 2))
            {
                using (Drawing.Graphics graphics = Drawing.Graphics.FromImage(bitmap))
                {
                    // A fully transparent clear leaves everything outside the drawn image
                    // transparent in the cursor.
                    graphics.Clear(Drawing.Color.FromArgb(0, 0, 0, 0));
                    graphics.DrawImage(cursor, (cursor.Width - hotPoint.X), (cursor.Height - hotPoint.Y), cursor.Width, cursor.Height);
                    // The bitmap and Graphics are disposed after the Cursor is made from the icon
                    // handle.
                    cor = new Cursor(bitmap.GetHicon());
                }
            }
            return cor;
        }


    }
}
