/*
 * Two callbacks that pass a UIButton; the second also receives a parent Panel.
 */
namespace System.Windows.Forms
{
    public delegate void OnDialogCommandStyle(object sender, UIButton e);

    public delegate void OnDialogCommandLocation(object sender, UIButton e,Panel parent);
}
