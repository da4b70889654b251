namespace System.Windows.Forms
{
    /// <summary>
    /// 悬停提示: shows its content just below the control while the pointer is over the control.
    /// </summary>
    public class FocusPopup : UIPopup
    {
        private Control target;

        public FocusPopup(Control ctrl, Control content) : base(content)
        {
            target = ctrl;
            target.MouseEnter += Target_MouseEnter;
            target.MouseLeave += Target_MouseLeave;
        }

        private void Target_MouseEnter(object sender, EventArgs e)
        {
            Show(target, 0, target.Height);
        }

        private void Target_MouseLeave(object sender, EventArgs e)
        {
            Close();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && target != null)
            {
                target.MouseEnter -= Target_MouseEnter;
                target.MouseLeave -= Target_MouseLeave;
                target = null;
            }
            base.Dispose(disposing);
        }
    }
}
