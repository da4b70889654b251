namespace System.Windows.Forms
{
    /// <summary>
    /// 表示当前显示单位
    /// </summary>
    public enum TimeUint
    {
        /// <summary>
        /// 表示没有设置
        /// </summary>
        None,
        /// <summary>
        /// 小时
        /// </summary>
        Hour,
        /// <summary>
        /// 分钟
        /// </summary>
        Minute,
        /// <summary>
        /// 秒
        /// </summary>
        Second,
    }
}
