/*
 * Reads the screen DPI once, in the static constructor, as scale factors relative to 96 DPI, and
 * uses them to convert pixel and font sizes. Calling Init again re-reads the factors, for example
 * after a DPI change.
 */
namespace System.Windows.Forms
{
    /// <summary>
    /// dpi兼容类
    /// </summary>
    public static class UIDPI
    {
        static UIDPI()
        {
            Init();
        }
        /// <summary>
        /// 创建实例 初始化
        /// </summary>
        public static void Init()
        {
            using (Drawing.Graphics graphics = Drawing.Graphics.FromHwnd(IntPtr.Zero))
            {
                // Example: a 144 DPI screen gives 1.5 on both axes; a 96 DPI screen gives 1.0.
                m_DPI = new Drawing.SizeF(graphics.DpiX / 96f, graphics.DpiY / 96f);
            }
        }

        private static Drawing.SizeF m_DPI;
        /// <summary>
        /// 水平方向DPI缩放比例
        /// </summary>
        public static float X
        {
            get
            {
                return m_DPI.Width;
            }
        }
        /// <summary>
        /// 垂直方向DPI缩放比例
        /// </summary>
        public static float Y
        {
            get
            {
                return m_DPI.Height;
            }
        }

        /// <summary>
        /// 根据DPI进行宽度调整
        /// </summary>
        /// <param name="width"></param>
        /// <returns></returns>
        public static int ScaleWidth(this int width)
        {
            // Math.Round rounds halves to even, so at 1.5 a width of 5 gives 8 and a width of 3
            // gives 4; checked makes a result outside the int range throw OverflowException.
            return checked((int)Math.Round(width * m_DPI.Width));
        }

        /// <summary>
        /// 根据DPI进行高度调整
        /// </summary>
        /// <param name="height"></param>
        /// <returns></returns>
        public static int ScaleHeight(int height)
        {
            return checked((int)Math.Round(height * m_DPI.Height));
        }
        /// <summary>
        /// 根据DPI进行字体大小调整
        /// </summary>
        /// <param name="f"></param>
        /// <returns></returns>
        public static float ScaleFontSize(float f)
        {
            // The result is rounded to a whole size: 9 at a factor of 1.25 gives 11.25, which
            // rounds to 11.
            return (float)Math.Round(f * m_DPI.Height);
        }
    }
}
