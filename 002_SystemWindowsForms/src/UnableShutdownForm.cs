/*
 * Keeps the user from closing a form: the system close command hides it and notifies
 * SysCommandHandler, and user or Task Manager closes are cancelled in OnFormClosing.
 */
using System.Windows.Forms;

namespace System.Windows.Forms
{
    public class UnableShutdownForm : BaseForm
    {
        const int WM_SYSCOMMAND = 0x0112;
        public const int SC_CLOSE = 0xF060;
        public const int SC_MINIMIZE = 0xF020;
        public const int SC_MAXIMIZE = 0xF030;

        public OnSystemCommandEventHandler SysCommandHandler;
        protected override void WndProc(ref Message m)
        {
            if (m.Msg == WM_SYSCOMMAND)
            {
                int mParam = m.WParam.ToInt32();
                // Compared without masking, so only the exact SC_CLOSE value is intercepted; every
                // other command goes to the base handler.
                if (mParam == SC_CLOSE)
                {
                    this.Hide();
                    SysCommandHandler?.Invoke(mParam);
                    return;
                }
            }
            base.WndProc(ref m);
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            base.OnFormClosing(e);
            //要求关闭窗口...
            if (e.CloseReason == CloseReason.UserClosing || e.CloseReason == CloseReason.TaskManagerClosing)//鼠标双击标题栏左上角区域
            {
                // Cancelling here also covers closes that did not come through WM_SYSCOMMAND;
                // other reasons, such as an application exit, still close the form.
                e.Cancel = true;
            }
        }
    }
}
