/*
 * Drives UITextBox and UITimeSpanPicker as a user would, calling the picker's protected click and
 * key handlers through a subclass. A click on the painted text picks the hours, minutes or seconds
 * field. The named up and down buttons then step that field, and typed digits fill it. The tests
 * check that refused steps leave the value alone and raise no ValueChanged.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Xunit;

namespace Program.Tests.WinFormUI
{
    [Collection("WinFormUI")]
    public class InputTests
    {
        // Clicks and keys as WinForms delivers them to the picker.
        class PointerPicker : UITimeSpanPicker
        {
            public void ClickAt(int x, int y) => OnClick(Ui.Left(x, y));
            public void Key(Keys key) => OnKeyDown(new KeyEventArgs(key));
            /// <summary>
            /// Controls[name] looks up the child by its Name, so the picker's step buttons must be
            /// named "up" and "down".
            /// </summary>
            public void Step(string name) => ((Button)Controls[name]).PerformClick();

            // Picks hours (0), minutes (1) or seconds (2) where the text is painted.
            public void Pick(int field)
            {
                Refresh();
                // The width of "00:00:00" is split into thirds, and the click lands mid-third, 3
                // px in. For example, with a width of 60, field 1 is clicked at 3 + 20 + 10 = 33.
                int width = (int)Math.Ceiling(UIHelper.MeasureString("00:00:00", Font).Width);
                ClickAt(3 + width * field / 3 + width / 6, Height / 2);
            }
        }

        [Fact]
        public void TextBoxRefusesCharactersOutsideAllowCharsAndPutsBackTheOldText()
        {
            var box = new UITextBox { AllowChars = "0123456789" };
            using (Ui.Host(box))
            {
                box.Text = "12";
                // "12a" holds a character outside AllowChars, so the text goes back to "12". An
                // empty text is accepted afterwards.
                box.Text = "12a";
                Assert.Equal("12", box.Text);
                box.Text = "";
                box.Text = "7";
                Assert.Equal("7", box.Text);
            }
        }

        [Fact]
        public void TimePickerStepsOnlyThePickedFieldAndTakesTypedDigits()
        {
            var picker = new PointerPicker { Size = new Size(150, 30), Value = new TimeSpan(1, 59, 3) };
            using (Ui.Host(picker))
            {
                TimeSpan? changed = null;
                picker.ValueChanged += (s, e) => changed = e;
                // This picks the minutes field. Stepping up from 59 is refused and raises no
                // event, while stepping down gives 58 and reports the new value.
                picker.Pick(1);
                picker.Step("up");
                Assert.Equal(new TimeSpan(1, 59, 3), picker.Value);
                Assert.Null(changed);
                picker.Step("down");
                Assert.Equal(new TimeSpan(1, 58, 3), picker.Value);
                Assert.Equal(picker.Value, changed);

                // The top-row 4 and the numpad 5 together enter 45.
                picker.Key(Keys.D4);
                picker.Key(Keys.NumPad5);
                Assert.Equal(new TimeSpan(1, 45, 3), picker.Value);
                // A third digit, 7, leaves 45 in place, and the digit after it, 9, sets the
                // minutes to 9.
                picker.Key(Keys.D7);
                Assert.Equal(new TimeSpan(1, 45, 3), picker.Value);
                picker.Key(Keys.D9);
                Assert.Equal(new TimeSpan(1, 9, 3), picker.Value);

                // Shift with ';' moves to the next field, which starts a fresh entry.
                picker.Pick(0);
                picker.Key(Keys.D2);
                picker.Key(Keys.Shift | Keys.OemSemicolon);
                picker.Key(Keys.D5);
                Assert.Equal(new TimeSpan(2, 5, 3), picker.Value);
            }
        }

        [Fact]
        public void TimePickerRefusesPast23_59_59()
        {
            // Stepping the hours up from 23, pressing the numpad plus, and stepping the seconds up
            // from 59 would each pass 23:59:59. The test expects none of them to change the value
            // or raise an event.
            var picker = new PointerPicker { Size = new Size(150, 30), Value = new TimeSpan(23, 10, 59) };
            using (Ui.Host(picker))
            {
                int changes = 0;
                picker.ValueChanged += (s, e) => changes++;
                picker.Pick(0);
                picker.Step("up");
                picker.Key(Keys.Add);
                picker.Pick(2);
                picker.Step("up");
                Assert.Equal(new TimeSpan(23, 10, 59), picker.Value);
                Assert.Equal(0, changes);
            }
        }
    }
}
