using System;
using System.Windows.Forms;

namespace NortaRix
{
    /// <summary>
    /// Runs code on the thread that owns a control.
    /// </summary>
    public static class ControlExtension
    {
        /// <summary>
        /// Runs the action on the control's thread and waits for it.
        /// </summary>
        public static void UpdateUI(this Control control, Action action)
        {
            if (control.InvokeRequired)
            {
                control.Invoke(action);
            }
            else
            {
                action();
            }
        }

        /// <summary>
        /// Queues the action on the control's thread without waiting; on that thread it runs at once.
        /// </summary>
        public static void UpdateUIAsync<T>(this Control control, Action<T> action, T arg)
        {
            if (control.InvokeRequired)
            {
                control.BeginInvoke(action, arg);
            }
            else
            {
                action(arg);
            }
        }

        /// <summary>
        /// Runs the action on the control's thread and waits for it; does nothing once the control
        /// is gone, and swallows what the action throws.
        /// </summary>
        public static void SafeInvoke(this Control control, Action<object> action, object arg)
        {
            try
            {
                if (control == null || control.IsDisposed || !control.IsHandleCreated)
                {
                    return;
                }
                if (control.InvokeRequired)
                {
                    control.Invoke(action, arg);
                }
                else
                {
                    action(arg);
                }
            }
            catch
            {
            }
        }
    }
}
