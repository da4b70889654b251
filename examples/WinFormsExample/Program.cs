/*
 * A single WinForms window that lays out LibWinFormUI controls at fixed pixel positions and sends
 * what they report to one sink. Main turns on visual styles and runs MainForm on an STA thread.
 * The form's constructor creates the controls, hooks their events and adds the top-level ones to
 * Controls in one AddRange at the end. Each handler goes through Report, so the status label
 * always shows the latest event only. The form owns a component container that it frees in Dispose
 * before the base form is disposed.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace WinFormsExample
{
    /// <summary>
    /// A row of the checked list: the list draws ToString and keeps the tick in enabled.
    /// </summary>
    class CheckedItem : UICheckedListBoxItem
    {
        /// <summary>
        /// Shown as the row's text, since ToString returns it.
        /// </summary>
        public string Name;
        /// <summary>
        /// Camera 1 starts with this set to true; the other rows keep the default false.
        /// </summary>
        public bool enabled { get; set; }
        public bool selected { get; set; }
        public override string ToString() => Name;
    }

    /// <summary>
    /// One window holding the controls of LibWinFormUI; "Dialog" opens UIDialogBox.Show and
    /// "Toast" shows a ToastHelper popup. What the controls report goes to the status line.
    /// </summary>
    class MainForm : CustomCaptionForm
    {
        /// <summary>
        /// The one output line every handler writes to through Report; it sits at y 440, below the
        /// separator at 380.
        /// </summary>
        private Label status;
        /// <summary>
        /// Initialised with the field, before the constructor body runs, so it already exists when
        /// the ToastHelper is given it.
        /// </summary>
        private System.ComponentModel.IContainer components = new System.ComponentModel.Container();

        public MainForm()
        {
            Text = "LibWinFormUI example";
            Font = new Font("DejaVu Sans", 9F);
            ForeColor = Color.White;
            BackColor = Color.FromArgb(45, 48, 52);
            CaptionColor = RootTheme.Theme.DefaultBackColor;
            BorderColor = RootTheme.Theme.DefaultBorderColor;
            // This leaves room for the status label at y 440, which is 20 high and so ends at 460,
            // inside the 470-pixel client height.
            ClientSize = new Size(720, 470);

            status = new Label { Location = new Point(12, 440), Size = new Size(690, 20) };

            // The top row sits at y 45, and each control's x is the previous x plus its width plus
            // 8: 12 + 110 + 8 = 130 for the next button, then 258, 298, 338, 466 and 564.
            var button = new UIButton { Text = "UIButton", Location = new Point(12, 45), Size = new Size(110, 32), Corner = 10, HoverForeColor = Color.Gold, ToolTip = "a UIButton", BackColor = RootTheme.Theme.SelectedBackColor };
            button.Click += (s, e) => Report("UIButton clicked");
            var blank = new UIBlankButton { Text = "UIBlankButton", Location = new Point(130, 45), Size = new Size(120, 32) };
            blank.SetTip("TipExt.SetTip on a UIBlankButton");
            // The same glyph drawn at 20 pixels in two colours gives the normal and hover images.
            var image = new UIImageButton
            {
                Location = new Point(258, 45), Size = new Size(32, 32),
                NormalImage = FontImageHelper.CreateImage(0xF015, 20, Color.White),
                HoverImage = FontImageHelper.CreateImage(0xF015, 20, Color.Gold),
            };
            var imageState = new UIImageStateButton
            {
                Location = new Point(298, 45), Size = new Size(32, 32),
                OnImage = FontImageHelper.CreateImage(FontElegantIcons.icon_check, 20, Color.LightGreen, ImageFont.Elegant),
                OffImage = FontImageHelper.CreateImage(FontElegantIcons.icon_close, 20, Color.IndianRed, ImageFont.Elegant),
            };
            imageState.StateChanged += (s, e) => Report("UIImageStateButton On = " + e.State);
            var state = new UIStateButton { Text = "UIStateButton", Location = new Point(338, 45), Size = new Size(120, 32), SelectedBorderSize = 1 };
            state.StateChanged += (s, e) => Report("UIStateButton StateEnable = " + e.State);
            // The handler below captures sw and reads On only when Click fires, not when the
            // handler is added.
            var sw = new UISwitchButton { Location = new Point(466, 45), Size = new Size(90, 32), Font = new Font("DejaVu Sans", 10F, FontStyle.Bold) };
            sw.Click += (s, e) => Report("UISwitchButton On = " + sw.On);
            // Placed at y 49 so that its 24-pixel height is centred on the 32-pixel buttons: 49 +
            // 12 = 45 + 16 = 61.
            var check = new UICheckBox { Text = "UICheckBox", Location = new Point(564, 49), Size = new Size(140, 24), Checked = true };

            var list = new UIListBox { Location = new Point(12, 90), Size = new Size(200, 150), BackColor = RootTheme.Theme.DefaultBackColor, ItemHeight = 24 };
            var icons = new ImageList { ImageSize = new Size(16, 16) };
            icons.Images.Add(FontImageHelper.CreateImage(0xF07B, 16, Color.Khaki));
            icons.Images.Add(FontImageHelper.CreateImage(0xF15B, 16, Color.White));
            list.ImageList = icons;
            list.Items.AddRange(new object[] { "Folder", "Document", "Picture" });

            var checkedList = new UICheckedListBox { Location = new Point(224, 90), Size = new Size(200, 150), ItemHeight = 30 };
            checkedList.Items.AddRange(new object[] { new CheckedItem { Name = "Camera 1", enabled = true }, new CheckedItem { Name = "Camera 2" }, new CheckedItem { Name = "Camera 3" } });
            // The report gives the row index and the NewValue that the event carries.
            checkedList.ItemCheck += (s, e) => Report("UICheckedListBox row " + e.Index + " " + e.NewValue);
            // Swaps the two entries, so dragging row 0 onto row 2 leaves Camera 3, Camera 2,
            // Camera 1.
            checkedList.DragSwapCallback += (s, e) =>
            {
                // Keep the source item, because the next line overwrites its slot.
                var item = checkedList.Items[e.SrcIndex];
                checkedList.Items[e.SrcIndex] = checkedList.Items[e.DstIndex];
                checkedList.Items[e.DstIndex] = item;
            };

            var text = new UITextBox { Location = new Point(436, 90), Size = new Size(150, 24), WaterText = "digits only", AllowChars = "0123456789" };
            // TimeSpan(12, 30, 0) is hours, minutes and seconds, so the picker starts at 12:30:00.
            var picker = new UITimeSpanPicker { Location = new Point(436, 124), Size = new Size(150, 30), Value = new TimeSpan(12, 30, 0), BackColor = RootTheme.Theme.DefaultBackColor, ForeColor = Color.White };
            // Here e is concatenated, so its ToString decides the reported text.
            picker.ValueChanged += (s, e) => Report("UITimeSpanPicker " + e);
            var combo = new UIComboBox { Location = new Point(436, 164), Size = new Size(150, 24), DropDownStyle = ComboBoxStyle.DropDownList };
            combo.Items.AddRange(new object[] { "720p", "1080p", "2160p" });
            // Selects by predicate, here the item equal to "1080p".
            combo.SelectWhere<string>(s => s == "1080p");

            var border = new UIBorderPanel { Location = new Point(12, 255), Size = new Size(200, 110), Padding = new Padding(2), BorderColor = RootTheme.Theme.SelectedBorderColor };
            border.Controls.Add(new Label { Text = "UIBorderPanel", Location = new Point(10, 10), AutoSize = true });
            var opaque = new UIOpaquePanel { Location = new Point(224, 255), Size = new Size(200, 110), Text = "UIOpaquePanel", ForeColor = Color.White, Alpha = 160 };
            // The separator is one pixel high and spans the same 690 pixels from x 12 as the
            // status label.
            var separator = new UISeparator { Location = new Point(12, 380), Size = new Size(690, 1), BackColor = RootTheme.Theme.DefaultBorderColor };

            var dialog = new UIButton { Text = "Dialog", Location = new Point(436, 255), Size = new Size(100, 32), BackColor = RootTheme.Theme.DefaultBackColor };
            dialog.Click += (s, e) =>
            {
                var result = UIDialogBox.Show("Save the changes to the title?", "UIDialogBox", "Save", () => Report("Saved"), "Cancel", () => Report("Cancelled"));
                // Status() reads the label as it stands when Show returns, so if the chosen
                // button's action has already reported, the line becomes that text followed by the
                // result in brackets.
                Report(Status() + " (" + result + ")");
            };
            var toastButton = new UIButton { Text = "Toast", Location = new Point(546, 255), Size = new Size(100, 32), BackColor = RootTheme.Theme.DefaultBackColor };
            var toastLabel = new Label { Text = "Saved to the playlist", TextAlign = ContentAlignment.MiddleCenter, BackColor = Color.FromArgb(0, 120, 215), ForeColor = Color.White };
            // ToastHelper's timer joins the helper's container, which disposes it with the form.
            var toast = new ToastHelper(toastButton, toastLabel, components);
            // The y offset is toastButton.Height + 4, which is 36 for this 32-pixel button.
            toastButton.Click += (s, e) => toast.Show(new Size(180, 30), toastButton, 0, toastButton.Height + 4, 2000);

            // toastLabel is left out because the ToastHelper shows it; the label inside the border
            // panel was already added to that panel.
            Controls.AddRange(new Control[] { status, button, blank, image, imageState, state, sw, check, list, checkedList, text, picker, combo, border, opaque, separator, dialog, toastButton });
        }

        private string Status() => status.Text;

        /// <summary>
        /// components is freed only when disposing is true, that is, from Dispose() and not from a
        /// finalizer; the base call then disposes the form and its controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
                components.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// Overwrites rather than appends, so only the console keeps the full history of events.
        /// </summary>
        private void Report(string text)
        {
            status.Text = text;
            Console.WriteLine(text);
        }
    }

    static class Program
    {
        /// <summary>
        /// WinForms needs a single-threaded apartment on the UI thread.
        /// </summary>
        [STAThread]
        static void Main()
        {
            // This must run before any control is created for the styles to apply.
            Application.EnableVisualStyles();
            // Blocks until the form closes.
            Application.Run(new MainForm());
        }
    }
}
