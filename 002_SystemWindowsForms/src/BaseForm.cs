namespace System.Windows.Forms
{
    /// <summary>
    /// 窗体基类: the common base of CustomCaptionForm and UnableShutdownForm.
    /// </summary>
    public class BaseForm : Form
    {
        private const int WM_NCHITTEST = 0x84;

        /// <summary>
        /// Windows hit-tests the window on every pointer move; Mono's X11 driver sends no
        /// WM_NCHITTEST.
        /// </summary>
        private static readonly bool noHitTest = Type.GetType("Mono.Runtime") != null;

        /// <summary>
        /// Under Mono, each move over the form is hit-tested through WndProc as Windows would, with
        /// the screen position in LParam, so a form's own caption and buttons see the pointer.
        /// </summary>
        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (!noHitTest)
                return;
            var p = PointToScreen(e.Location);
            var m = Message.Create(Handle, WM_NCHITTEST, IntPtr.Zero, (IntPtr)((p.Y << 16) | (p.X & 0xFFFF)));
            WndProc(ref m);
        }
    }
}
