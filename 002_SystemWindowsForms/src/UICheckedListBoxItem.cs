/*
 * Items expose lowercase enabled and selected flags, both readable and settable.
 */
namespace System.Windows.Forms
{
    /// <summary>
    /// 多选控件的项接口
    /// </summary>
    public interface UICheckedListBoxItem
    {
        bool enabled { get; set; }
        bool selected { get; set; }
    }
}
