/*
 * Checks the dialog and custom-caption forms by showing them, finding child controls by name and
 * sending raw window messages through WndProc. UIFrmDialog is checked for the layout of one to
 * three commands, its width against the message and its checkbox callback. UIDialogBox.Show is
 * driven by a timer that presses a button while the modal loop runs. CustomCaptionForm and
 * UnableShutdownForm are checked for caption painting, close-button hit testing and hiding instead
 * of closing.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace Program.Tests.WinFormUI
{
    [Collection("WinFormUI")]
    public class DialogTests
    {
        /// <summary>
        /// Win32 message and system-command values: WM_NCHITTEST, WM_SYSCOMMAND and the close
        /// command.
        /// </summary>
        const int WM_NCHITTEST = 0x84, WM_SYSCOMMAND = 0x112, SC_CLOSE = 0xF060;

        // Window messages as Windows sends them to the form.
        class CaptionForm : CustomCaptionForm
        {
            public void HitTest(Point client)
            {
                var p = PointToScreen(client);
                // lParam packs the screen point with y in the high word and x in the low word;
                // (120, 45) gives 45<<16 | 120 = 0x2D0078.
                var m = Message.Create(Handle, WM_NCHITTEST, IntPtr.Zero, (IntPtr)((p.Y << 16) | p.X));
                WndProc(ref m);
            }
            public void ClickAt(Point client) => OnClick(Ui.Left(client));
        }

        class ShutdownForm : UnableShutdownForm
        {
            public void SystemClose()
            {
                // SC_CLOSE goes in wParam, as when the system menu or title bar closes the window.
                var m = Message.Create(Handle, WM_SYSCOMMAND, (IntPtr)SC_CLOSE, IntPtr.Zero);
                WndProc(ref m);
            }
        }

        class Recorder
        {
            public bool? Checked;
            public void Record(bool value) => Checked = value;
        }

        /// <summary>
        /// Searches all nested children; Single throws unless exactly one control has the name.
        /// </summary>
        static Control Find(Form form, string name) => form.Controls.Find(name, true).Single();

        [Fact]
        public void DialogLaysOutOneTwoAndThreeCommands()
        {
            using (var one = new UIFrmDialog("Saved.", "One", "OK"))
            {
                one.Show();
                var command = Find(one, "command");
                // One command is centred; the halves use integer division.
                Assert.Equal(one.Width / 2 - command.Width / 2, command.Left);
                Assert.False(Find(one, "command2").Visible);
            }
            using (var two = new UIFrmDialog("Save the title?", "Two", "Save", "Cancel"))
            {
                two.Show();
                Control command = Find(two, "command"), command2 = Find(two, "command2");
                // Two commands are centred on the quarter and three-quarter marks; the second is
                // computed in double and then truncated.
                Assert.Equal(two.Width / 4 - command.Width / 2, command.Left);
                Assert.Equal((int)(two.Width * 0.75 - command2.Width / 2), command2.Left);
            }
            using (var three = new UIFrmDialog("Delete the title?", "Three", "Delete", "Keep", "Do not ask again"))
            {
                three.Show();
                // Three thirds hold the checkbox, command and command2, each centred; a width of
                // 300 with an 80-pixel command puts command at 100 + 10 = 110.
                int third = three.Width / 3;
                Control command = Find(three, "command"), command2 = Find(three, "command2"), checkbox = Find(three, "checkbox");
                Assert.Equal((third - checkbox.Width) / 2, checkbox.Left);
                Assert.Equal(third + (third - command.Width) / 2, command.Left);
                Assert.Equal(2 * third + (third - command2.Width) / 2, command2.Left);
            }
        }

        [Fact]
        public void DialogSizesToTheMessageAndRunsTheCheckBoxAction()
        {
            string message = string.Join(" ", Enumerable.Repeat("a long message", 12));
            var recorder = new Recorder();
            // A null second command leaves one button beside the "Remember" checkbox.
            using (var dialog = new UIFrmDialog(message, "Wide", "OK", null, "Remember"))
            {
                // Setting CheckboxState calls this action with the new value.
                dialog.ChkAction = new WeakAction<bool>(recorder.Record);
                dialog.Show();
                Assert.True(dialog.Width > dialog.MinimumSize.Width);
                // The form is at least as wide as the measured message.
                Assert.True(dialog.Width >= UIHelper.MeasureString(message, dialog.Font).Width);
                dialog.CheckboxState = true;
                Assert.True(recorder.Checked);
            }
        }

        [Fact]
        public void DialogBoxRunsTheActionOfThePressedButton()
        {
            bool saved = false, cancelled = false;
            // A WinForms Timer ticks through the message loop, so it still fires while Show runs
            // its modal loop.
            var timer = new Timer { Interval = 100 };
            timer.Tick += (s, e) =>
            {
                var box = Application.OpenForms.OfType<UIFrmDialog>().FirstOrDefault();
                // The dialog may not be open yet on an early tick; the timer then tries again.
                if (box == null)
                    return;
                timer.Stop();
                ((Button)Find(box, "command2")).PerformClick();
            };
            timer.Start();
            var result = UIDialogBox.Show("Save the title?", "Save", "Save", () => saved = true, "Cancel", () => cancelled = true);
            timer.Dispose();
            // command2 is "Cancel", so only its action runs and Cancel is returned.
            Assert.Equal(DialogResult.Cancel, result);
            Assert.True(cancelled);
            Assert.False(saved);
        }

        [Fact]
        public void CaptionFormPaintsItsCaptionAndItsCloseButtonCloses()
        {
            var form = new CaptionForm { ClientSize = new Size(300, 200), CaptionColor = Color.Red, BackColor = Color.Blue, StartPosition = FormStartPosition.Manual };
            bool closed = false;
            form.FormClosed += (s, e) => closed = true;
            form.Show();
            using (var bitmap = Ui.Snap(form))
            {
                // y 5 lies in the red caption; CaptionHeight scaled plus 5 lies in the blue client
                // area.
                Assert.Equal(Color.Red.ToArgb(), bitmap.GetPixel(100, 5).ToArgb());
                Assert.Equal(Color.Blue.ToArgb(), bitmap.GetPixel(100, form.CaptionHeight.ScaleWidth() + 5).ToArgb());
            }
            var close = form.CloseButtonRectangle;
            var middle = new Point(close.X + close.Width / 2, close.Y + close.Height / 2);
            // The point (100, 10) is in the caption but away from the close button, so no hover is
            // set.
            form.HitTest(new Point(100, 10));
            Assert.False(form.HoverCloseButton);
            form.HitTest(middle);
            Assert.True(form.HoverCloseButton);
            // Clicking the close button's centre closes the form.
            form.ClickAt(middle);
            Assert.True(closed);
        }

        [Fact]
        public void FormsThatCannotBeShutHideInsteadOfClosing()
        {
            // With DisableShutdown, Close hides the form without disposing it, and
            // SysCommandHandler receives SC_CLOSE.
            using (var caption = new CustomCaptionForm { DisableShutdown = true })
            using (var shutdown = new ShutdownForm())
            {
                int command = 0;
                caption.SysCommandHandler = c => command = c;
                caption.Show();
                caption.Close();
                Assert.False(caption.Visible);
                Assert.False(caption.IsDisposed);
                Assert.Equal(SC_CLOSE, command);

                command = 0;
                shutdown.SysCommandHandler = c => command = c;
                shutdown.Show();
                // A plain Close leaves this form visible; only the SC_CLOSE system command hides
                // it, still undisposed.
                shutdown.Close();
                Assert.True(shutdown.Visible);
                shutdown.SystemClose();
                Assert.False(shutdown.Visible);
                Assert.False(shutdown.IsDisposed);
                Assert.Equal(SC_CLOSE, command);
            }
        }
    }
}
