/*
 * Static shortcuts that build a UIFrmDialog, show it modally, return its DialogResult and dispose
 * it once it has closed. The overloads differ in title, button texts, owner and topmost. Only the
 * last overload maps the result to callbacks.
 */
namespace System.Windows.Forms
{
    public static class UIDialogBox
    {
        /// <summary>
        /// Uses a fixed title and one button text. The second button and the checkbox get no text,
        /// so the dialog shows a single centred button.
        /// </summary>
        public static DialogResult Show(string text)
        {
            using (var box = new UIFrmDialog(text, "错误", commandText: "好的"))
                return box.ShowDialog();
        }

        public static DialogResult Show(string text, string title, bool topmost = false)
        {
            using (var box = new UIFrmDialog(text, title, commandText: "好的"))
            {
                // TopMost is set only when requested, so false leaves the form's default.
                if (topmost)
                    box.TopMost = topmost;
                return box.ShowDialog();
            }
        }

        public static DialogResult Show(string text, string title, Form owner, bool topmost = false)
        {
            using (var box = new UIFrmDialog(text, title, commandText: "好的"))
            {
                if (topmost)
                    box.TopMost = topmost;
                // A null owner is skipped and the dialog is shown without one.
                if (owner != null)
                    box.Owner = owner;
                return box.ShowDialog();
            }
        }

        public static DialogResult Show(string text, string title, string btn1Text)
        {
            using (var box = new UIFrmDialog(text, title, commandText: btn1Text))
                return box.ShowDialog();
        }

        public static DialogResult Show(string text, string title, string btn1Text, string btn2Text)
        {
            using (var box = new UIFrmDialog(text, title, commandText: btn1Text, command2Text: btn2Text))
                return box.ShowDialog();
        }

        public static DialogResult Show(string text, string title, string btn1Text, Action btn1Action, string btn2Text, Action btn2Action)
        {
            using (var box = new UIFrmDialog(text, title, commandText: btn1Text, command2Text: btn2Text))
            {
                DialogResult res = box.ShowDialog();
                // OK comes from the first button and Cancel from the second, as set by their
                // DialogResult values. Any other result runs neither action. Each action runs
                // after the dialog has closed but before it is disposed.
                if (res == DialogResult.OK)
                {
                    if (btn1Action != null)
                        btn1Action();
                }
                else if (res == DialogResult.Cancel)
                {
                    if (btn2Action != null)
                        btn2Action();
                }
                return res;
            }
        }
    }
}
