namespace System.Windows.Forms
{
    public static class InvokeExt
    {
        /// <summary>
        /// Runs the action on the control's UI thread, directly when already there. A null or
        /// disposed control runs nothing.
        /// </summary>
        public static void SafeInvoke(Control control, Action action)
        {
            if (control == null || action == null || control.IsDisposed)
                return;
            if (control.InvokeRequired)
                control.Invoke(action);
            else
                action();
        }
    }
}
