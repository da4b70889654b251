/*
 * A custom-drawn picker for a time of day from 00:00:00 to 23:59:59, painted as hh:mm:ss with
 * small up and down buttons at the right edge. A left click on the hours, minutes or seconds
 * selects that field, and painting highlights it. The buttons and the keypad plus and minus keys
 * step the field by one, and digit keys type a value into it. Every accepted change goes through
 * UpdateValue(TimeSpan), which checks the range, stores Value, repaints and raises ValueChanged.
 * OnPaint records the rectangle that click hit-testing uses, so fields can be selected only after
 * a paint.
 */
using System.Drawing;

namespace System.Windows.Forms
{
    public class UITimeSpanPicker : UIControl
    {
        #region Constants

        /// <summary>
        /// The colons are quoted because custom TimeSpan formats need literal characters escaped.
        /// hh is the hours component only, so 1 day 2 h 5 min prints as 02:05:00.
        /// </summary>
        public const string TS_FORMAT = @"hh':'mm':'ss";

        #endregion

        #region Variables

        private Rectangle timeSpanRect;

        /// <summary>
        /// Stays None until a field is clicked, and keyboard editing is ignored while nothing is
        /// selected.
        /// </summary>
        private TimeUint selectedTimeUint;

        private Button up;

        private Button down;

        public event EventHandler<TimeSpan> ValueChanged;

        #endregion

        #region Properties

        private string tmpTimeText = "";

        /// <summary>
        /// Assigning Value directly neither repaints nor raises ValueChanged. Only the internal
        /// update path does both.
        /// </summary>
        public TimeSpan Value { get; set; } = TimeSpan.Zero;

        public Color SelectedTSBackColor { get; set; } = Color.FromArgb(40, 72, 92);

        #endregion

        public UITimeSpanPicker()
        {
            SuspendLayout();

            up = CreateUpButton(ForeColor);
            down = CreateDownButton(ForeColor);

            up.Click += Up_Click;
            down.Click += Down_Click;
            Click += TimeSpanPicker_Click;
            ForeColorChanged += TimeSpanPicker_ForeColorChanged;
            SizeChanged += TimeSpanPicker_SizeChanged;

            Controls.AddRange(new Control[] { up, down });

            ResumeLayout(false);

            OnSizeChange();
        }

        #region Event Handle

        private void TimeSpanPicker_Click(object sender, EventArgs e)
        {
            // Mouse clicks arrive as MouseEventArgs. Anything else, or any button other than the
            // left one, is ignored.
            var args = e as MouseEventArgs;
            if (args == null || args.Button != MouseButtons.Left)
                return;

            // The rectangle and the point are both converted to screen coordinates, so the
            // containment test equals a test in client coordinates.
            Rectangle TsRect = new Rectangle(PointToScreen(timeSpanRect.Location), timeSpanRect.Size);
            Point mp = PointToScreen(args.Location);
            if (!TsRect.Contains(mp))
                return;

            // The text area is cut into three equal parts by integer division. For example, a
            // width of 61 gives 20 per field, and a click in the last pixel column selects
            // nothing.
            int itemWidth = TsRect.Width / 3;

            Rectangle hourRect = TsRect;
            Rectangle minuteRect = TsRect;
            Rectangle secondRect = TsRect;
            hourRect.Width = itemWidth;
            minuteRect.Width = itemWidth;
            secondRect.Width = itemWidth;
            minuteRect.Offset(itemWidth, 0);
            secondRect.Offset(itemWidth * 2, 0);

            if (hourRect.Contains(mp))
            {
                // Selecting a field drops any half-typed digits, repaints the highlight at once
                // and takes focus so that later keys reach OnKeyDown.
                tmpTimeText = "";
                selectedTimeUint = TimeUint.Hour;
                Refresh();
                Focus();
            }
            else if (minuteRect.Contains(mp))
            {
                tmpTimeText = "";
                selectedTimeUint = TimeUint.Minute;
                Refresh();
                Focus();
            }
            else if (secondRect.Contains(mp))
            {
                tmpTimeText = "";
                selectedTimeUint = TimeUint.Second;
                Refresh();
                Focus();
            }
        }

        private void Down_Click(object sender, EventArgs e)
        {
            MouseEventArgs args = e as MouseEventArgs;
            // A Click activated from the keyboard carries plain EventArgs and is accepted. Only
            // mouse clicks with another button are rejected.
            if (args != null && args.Button != MouseButtons.Left)
                return;

            UpdateValue(false);
            Focus();
        }

        private void Up_Click(object sender, EventArgs e)
        {
            MouseEventArgs args = e as MouseEventArgs;
            if (args != null && args.Button != MouseButtons.Left)
                return;

            UpdateValue(true);
            Focus();
        }

        #endregion

        #region Value

        private void UpdateValue(bool isUp)
        {
            var ts = TimeSpan.Zero;
            var value = Value;
            var unit = this.selectedTimeUint;
            // With no field selected, the buttons step the seconds.
            if (unit == TimeUint.None)
                unit = TimeUint.Second;
            switch (unit)
            {
                case TimeUint.Hour:
                    // Each field is stepped on its own and never carries into the next. Up stops
                    // at 23, 59 or 59, and down stops at 0. So with minutes selected, 01:59:30
                    // ignores up, and 01:30:00 goes down to 01:29:00.
                    if (value.Hours >= 23 & isUp)
                        return;
                    if (value.Hours <= 0 && !isUp)
                        return;
                    TimeSpan tsH = isUp ? TimeSpan.FromHours(1) : -TimeSpan.FromHours(1);
                    ts = value.Add(tsH);
                    break;
                case TimeUint.Minute:
                    if (value.Minutes >= 59 & isUp)
                        return;
                    if (value.Minutes <= 0 && !isUp)
                        return;
                    TimeSpan tsM = isUp ? TimeSpan.FromMinutes(1) : -TimeSpan.FromMinutes(1);
                    ts = value.Add(tsM);
                    break;
                default:
                    if (value.Seconds >= 59 & isUp)
                        return;
                    if (value.Seconds <= 0 && !isUp)
                        return;
                    TimeSpan tsS = isUp ? TimeSpan.FromMilliseconds(1000) : -TimeSpan.FromMilliseconds(1000);
                    ts = value.Add(tsS);
                    break;
            }

            UpdateValue(ts);
        }

        private void UpdateValue(TimeSpan ts)
        {
            // Rejects anything outside 00:00:00 to 23:59:59. It does not compare with the current
            // value, so callers check for a real change first.
            if (ts < TimeSpan.Zero)
                return;
            if (ts > new TimeSpan(23, 59, 59))
                return;
            Value = ts;
            Refresh();
            ValueChanged?.Invoke(this, Value);
        }

        #endregion

        protected override bool IsInputKey(Keys keyData)
        {
            if ((keyData & Keys.Alt) == Keys.Alt)
                return false;
            var k = keyData & Keys.KeyCode;
            // Claiming these navigation keys as input keys makes them arrive in OnKeyDown instead
            // of being taken as dialog keys.
            if (k == Keys.PageUp || k == Keys.PageDown || k == Keys.End || k == Keys.Home)
                return true;
            return base.IsInputKey(keyData);
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            if (selectedTimeUint == TimeUint.None)
                return;
            var unit = selectedTimeUint;
            // Shift with OemMinus or OemSemicolon moves to the next field in TimeUint order and
            // wraps from Second back to Hour.
            if (e.Shift && (e.KeyCode == Keys.OemMinus || e.KeyCode == Keys.OemSemicolon))
            {
                // The digits typed for the previous field are dropped, so the new field starts a
                // fresh entry.
                tmpTimeText = "";
                if (unit >= TimeUint.Second)
                    unit = TimeUint.Hour;
                else
                    unit++;
                selectedTimeUint = unit;
                Invalidate();
                return;
            }
            bool isUp = false;
            // Keys.Add and Keys.Subtract are the keypad plus and minus, and they step the selected
            // field as the buttons do.
            if (e.KeyCode == Keys.Add)
            {
                isUp = true;
                UpdateValue(isUp);
                return;
            }
            else if (e.KeyCode == Keys.Subtract)
            {
                UpdateValue(isUp);
                return;
            }
            // Keypad and top-row digit keys both map to a digit string. Any other key ends
            // handling and keeps the digits typed so far.
            int keyNumb = (int)e.KeyCode;
            string inputString = "";
            if (keyNumb >= (int)Keys.NumPad0 && keyNumb <= (int)Keys.NumPad9)
                inputString = (keyNumb - (int)Keys.NumPad0).ToString();
            else if (keyNumb >= (int)Keys.D0 && keyNumb <= (int)Keys.D9)
                inputString = (keyNumb - (int)Keys.D0).ToString();
            else
                return;
            int typed;

            // The new digit is appended to the digits typed so far. In the hour field, 1 then 5
            // gives 1 and then 15. A further 3 makes 153, which is out of range, so the value
            // stays 15, the buffer is cleared and the next digit starts over.
            if (!int.TryParse(tmpTimeText + inputString, out typed))
                return;

            if (unit == TimeUint.Hour)
            {
                if (typed >= 0 && typed <= 23)
                {
                    // Storing typed.ToString() drops leading zeros, so the buffer never holds more
                    // than two digits: 0 then 5 reads as 05 and is kept as "5".
                    tmpTimeText = typed.ToString();
                    var current = Value;
                    TimeSpan newTs = new TimeSpan(int.Parse(tmpTimeText), current.Minutes, current.Seconds);
                    // Only a real change goes through UpdateValue, so retyping the number already
                    // shown raises no ValueChanged.
                    if (current != newTs)
                        UpdateValue(newTs);
                    return;
                }
            }
            else if (unit == TimeUint.Minute || unit == TimeUint.Second)
            {
                if (typed >= 0 && typed <= 59)
                {
                    bool isMinute = unit == TimeUint.Minute;
                    tmpTimeText = typed.ToString();
                    var current = Value;
                    // The typed number replaces either the minutes or the seconds, and the other
                    // two components are kept. Days and fractions of a second are not carried
                    // over.
                    TimeSpan newTs = new TimeSpan(current.Hours, isMinute ? int.Parse(tmpTimeText) : current.Minutes, isMinute ? current.Seconds : int.Parse(tmpTimeText));
                    if (current != newTs)
                        UpdateValue(newTs);
                    return;
                }
            }
            tmpTimeText = "";
        }

        #region Event-Handle

        private void OnSizeChange()
        {
            var width = ClientSize.Width;
            var height = ClientSize.Height;
            if (width <= 0 || height <= 0)
                return;

            // The two buttons are stacked with a 1-pixel gap, centred vertically and 3 pixels from
            // the right edge. For example, a 100×40 client area with 22×14 buttons puts up at
            // (75,5) and down at (75,20).
            var fromTop = (height - up.Height - down.Height - 1) / 2;
            up.Location = new Point(width - up.Width - 3, fromTop);
            fromTop += up.Height + 1;
            down.Location = new Point(width - down.Width - 3, fromTop);
        }

        private void TimeSpanPicker_SizeChanged(object sender, EventArgs e)
        {
            OnSizeChange();
        }

        private void TimeSpanPicker_ForeColorChanged(object sender, EventArgs e)
        {
            // The old images are disposed before being replaced with images in the new colour,
            // made with the same codes as the create methods.
            this.up.Image?.Dispose();
            this.down.Image?.Dispose();
            this.up.Image = FontImageHelper.CreateImage(61702, 14, this.ForeColor);
            this.down.Image = FontImageHelper.CreateImage(61703, 14, this.ForeColor);
        }

        #endregion

        #region UI

        private static Button CreateUpButton(Color c)
        {
            return new UIBlankButton
            {
                Size = new Size(22, 14),
                Name = "up",
                Image = FontImageHelper.CreateImage(61702, 14, c),
                ImageAlign = ContentAlignment.MiddleCenter,
            };
        }

        private static Button CreateDownButton(Color c)
        {
            return new UIBlankButton
            {
                Size = new Size(22, 14),
                Name = "down",
                Image = FontImageHelper.CreateImage(61703, 14, c),
                ImageAlign = ContentAlignment.MiddleCenter,
            };
        }

        #endregion

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);

            var width = ClientSize.Width;
            var height = ClientSize.Height;
            if (width <= 0 || height <= 0)
                return;

            string text = "00:00:00";
            TimeSpan ts = Value;
            // A negative Value, or TimeSpan.MaxValue, is drawn as zeros instead of being
            // formatted.
            if (ts >= TimeSpan.Zero && ts < TimeSpan.MaxValue)
                text = ts.ToString(TS_FORMAT);
            var tsSize = UIHelper.MeasureString(text, Font);
            int tsWidth = (int)Math.Ceiling(tsSize.Width);
            int tsHeight = (int)Math.Ceiling(tsSize.Height);

            timeSpanRect = new Rectangle(3, (height - tsHeight) / 2, tsWidth, tsHeight);

            // The highlight is filled before the text is drawn, so the digits stay on top of it.
            DrawSelectedTS(e.Graphics, text, timeSpanRect);
            using (StringFormat format = new StringFormat())
            {
                format.Alignment = StringAlignment.Near;
                format.LineAlignment = StringAlignment.Center;
                using (SolidBrush brush = new SolidBrush(ForeColor))
                    e.Graphics.DrawString(text, Font, brush, timeSpanRect, format);
            }
        }

        private void DrawSelectedTS(Graphics g, string text, Rectangle rect)
        {
            if (selectedTimeUint == TimeUint.None)
                return;
            var fields = text.Split(':');
            int[] widths = new int[3];
            for (int i = 0; i < 3; i++)
                widths[i] = (int)Math.Round(g.MeasureString(fields[i], Font).Width);
            var color = this.SelectedTSBackColor;
            Rectangle rectH = rect;
            Rectangle rectM = rect;
            Rectangle rectS = rect;
            // Each highlight is its field's measured width less 2 pixels. It is shifted by the
            // widths of the preceding fields, less 2 pixels each, and the colons' widths are not
            // added. For example, field widths of 18 give boxes 16 wide, with the minutes at
            // offset 16 and the seconds at offset 32.
            rectH.Width = widths[0] - 2;
            rectM.Width = widths[1] - 2;
            rectS.Width = widths[2] - 2;
            rectM.Offset(widths[0] - 2, 0);
            rectS.Offset(widths[0] + widths[1] - 4, 0);
            using (SolidBrush brush = new SolidBrush(color))
                switch (selectedTimeUint)
                {
                    case TimeUint.Hour:
                        g.FillRectangle(brush, rectH);
                        break;
                    case TimeUint.Minute:
                        g.FillRectangle(brush, rectM);
                        break;
                    case TimeUint.Second:
                        g.FillRectangle(brush, rectS);
                        break;
                }
        }
    }
}
