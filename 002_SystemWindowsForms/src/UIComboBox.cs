namespace System.Windows.Forms
{
    /// <summary>
    /// 下拉框: the combo box that ComboboxExt selects in.
    /// </summary>
    public class UIComboBox : ComboBox
    {
    }
}
