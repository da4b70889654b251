using LibWinFormUI.Themes;

namespace System.Windows.Forms
{
    /// <summary>
    /// 主题根节点
    /// </summary>
    public static class RootTheme
    {
        /// <summary>
        /// 当前接口
        /// </summary>
        public static Theme Theme { get; set; } = new DefaultTheme();
    }
}
