namespace System.Windows.Forms
{
    /// <summary>
    /// 字体图标样式
    /// </summary>
    public enum ImageFont
    {
        /// <summary>
        /// FontAwesome
        /// </summary>
        FontAwesome,
        /// <summary>
        /// ElegantIcons
        /// </summary>
        Elegant        
    }
}
