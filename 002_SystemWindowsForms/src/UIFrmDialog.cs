/*
 * A modal message dialog with a text label, up to two command buttons and an optional checkbox on
 * the bottom panel. The constructor sets the texts, hides every element whose text is empty and
 * sizes the form to the message. On Load the buttons are laid out and the style events fire for
 * buttons that have text. From then on every size change repeats the layout and raises the
 * location events. The checkbox reports its state to ChkAction.
 */
using System.Windows.Forms;
using System.Drawing;

namespace System.Windows.Forms
{
    /// <summary>
    /// 对话框
    /// </summary>
    public partial class UIFrmDialog : CustomCaptionForm
    {
        #region Properties

        public string Message
        {
            get
            {
                return lblMsg.Text;
            }
            set
            {
                // Setting the message re-measures it and resizes the form. After Load, that size
                // change also re-runs the button layout.
                ResetSelfSize(value);
            }
        }
        public bool CheckboxState
        {
            get
            {
                return checkbox.Checked;
            }
            set
            {
                checkbox.Checked = value;
            }
        }
        public WeakAction<bool> ChkAction
        {
            get;
            set;
        }

        /// <summary>
        /// Raised on Load with the first button, and only if it has text, so a handler can restyle
        /// it.
        /// </summary>
        public event OnDialogCommandStyle OnDialogCommandStyle;

        public event OnDialogCommandStyle OnDialogCommand2Style;

        /// <summary>
        /// Raised after each layout pass with the button and the bottom panel. The built-in
        /// position is already set by then, so a handler's placement wins.
        /// </summary>
        public event OnDialogCommandLocation OnDialogCommandLocation;

        public event OnDialogCommandLocation OnDialogCommand2Location;

        #endregion

        #region Constructor

        public UIFrmDialog(string content, string title, string commandText = null, string command2Text = null, string checkboxText = null, bool defaultCheckBoxState = false, int focusNumber = 0)
        {
            InitializeComponent();

            Text = title ?? "";
            command.Text = commandText ?? "";
            command2.Text = command2Text ?? "";
            checkbox.Text = checkboxText ?? "";

            command.Visible = !string.IsNullOrEmpty(command.Text);
            command2.Visible = !string.IsNullOrEmpty(command2.Text);
            checkbox.Visible = !string.IsNullOrEmpty(checkbox.Text);
            // ChkAction cannot have been set yet, so a true default that raises CheckedChanged
            // here runs no action.
            checkbox.Checked = defaultCheckBoxState;

            ResetSelfSize(content);

            // SizeChanged is hooked only in the Load handler, so the resizing done in this
            // constructor does not run the layout early.
            Load += UIFrmDialogBox_Load;
        }

        #endregion

        #region Event-Handle

        private void UIFrmDialogBox_Load(object sender, EventArgs e)
        {
            ResetControl();
            if (!string.IsNullOrEmpty(command.Text))
                OnDialogCommandStyle?.Invoke(this, command);
            if (!string.IsNullOrEmpty(command2.Text))
                OnDialogCommand2Style?.Invoke(this, command2);
            SizeChanged += UIFrmDialogBox_SizeChanged;
        }

        private void UIFrmDialogBox_SizeChanged(object sender, EventArgs e)
        {
            ResetControl();
        }

        #endregion

        private void ResetSelfSize(string content)
        {
            if (content == null)
                content = "";
            lblMsg.Text = content;
            // The label gets exactly the measured text size. The form adds lblMsg.Left as a margin
            // on each side and never goes below MinimumSize. For example, text of 300×20 with Left
            // 14 gives Width max(328, 250) = 328 and Height CaptionHeight + pBottom.Height + 20 +
            // 28, or MinimumSize.Height if that is larger.
            var size = UIHelper.MeasureString(content, Font);
            int width = (int)Math.Ceiling(size.Width);
            int height = (int)Math.Ceiling(size.Height);
            lblMsg.Size = new Size(width, height);
            Width = Math.Max(width + lblMsg.Left * 2, MinimumSize.Width);
            Height = Math.Max(CaptionHeight + pBottom.Height + height + lblMsg.Left * 2, MinimumSize.Height);
        }

        private void ResetControl()
        {
            if (!command2.Visible && !checkbox.Visible)
            {
                //command 
                command.Left = Width / 2 - command.Width / 2;
                // Single-button case: with width 406 and a button 86 wide, Left becomes 203 − 43 =
                // 160, and that button takes the focus.
                command.Focus();
                OnDialogCommandLocation?.Invoke(this, command, pBottom);
            }
            else if (command2.Visible && command.Visible && !checkbox.Visible)
            {
                //command command2
                // With two buttons, their centres sit at one quarter and three quarters of the
                // width; command2 (Cancel) gets focus.
                command.Left = Width / 4 - command.Width / 2;
                command2.Left = (int)(Width * 0.75 - command2.Width / 2);
                command2.Focus();
                OnDialogCommandLocation?.Invoke(this, command, pBottom);
                OnDialogCommand2Location?.Invoke(this, command2, pBottom);
            }
            else if (!command2.Visible && command.Visible && checkbox.Visible)
            {
                //checkbox  command

                checkbox.Left = lblMsg.Left;
                // The checkbox has just been aligned with the message's left edge. The button is
                // right-aligned with the same margin, and neither takes the focus here.
                command.Left = Width - command.Width - lblMsg.Left;
                OnDialogCommandLocation?.Invoke(this, command, pBottom);
            }
            else
            {
                //command command2 checkbox
                // Fallback layout: the width is split into thirds holding the checkbox, command
                // and command2 in order. With width 406, third=135, so command goes to
                // 135+(135-86)/2=159.
                int third = Width / 3;
                // This branch also receives every other mix of visible elements, such as command2
                // alone, and positions all three whether they are shown or not.
                command.Left = third + (third - command.Width) / 2;
                command2.Left = 2 * third + (third - command2.Width) / 2;
                checkbox.Left = (third - checkbox.Width) / 2;
                command2.Focus();
                OnDialogCommandLocation?.Invoke(this, command, pBottom);
                OnDialogCommand2Location?.Invoke(this, command2, pBottom);
            }
        }

        private void checkbox_CheckedChanged(object sender, EventArgs e)
        {
            // The weak action runs only while it reports IsAlive. With no action set, nothing
            // happens.
            if (ChkAction?.IsAlive == true)
                ChkAction.Execute(checkbox.Checked);
        }
    }
}
