/*
 * Two dropdown styles; DropDown has value 0, so it is the type's default.
 */
namespace System.Windows.Forms
{
    public enum UIDropDownStyle
    {
        DropDown, DropDownList
    }
}
