/*
 * A callback that receives a system command as one integer code.
 */
namespace System.Windows.Forms
{
    public delegate void OnSystemCommandEventHandler(int command);
}
