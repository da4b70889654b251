using System;

namespace System.Windows.Forms
{
    /// <summary>
    /// 定义了圆角的选项
    /// </summary>
    [Flags, System.Runtime.InteropServices.ComVisible(true)]
    public enum UICornerRadiusSides
    {
        /// <summary>四个角都不是圆角。</summary>
        None,
        /// <summary>左上角是圆角。</summary>
        LeftTop,
        /// <summary>右上角是圆角。</summary>
        RightTop,
        /// <summary>左下角是圆角。</summary>
        LeftBottom = 8,
        /// <summary>右下角是圆角。</summary>
        RightBottom = 4,
        /// <summary>四个角都是圆角</summary>
        All = 15
    }
}
