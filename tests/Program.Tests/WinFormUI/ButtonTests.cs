/*
 * Checks the custom WinForms buttons by hosting them with Ui and driving them through PerformClick
 * or protected input handlers. Results are read from properties or from a snapshot bitmap of the
 * control. The nested subclasses make OnMouseEnter, OnMouseLeave and OnClick callable from the
 * tests. The collection attribute groups these tests with DialogTests, so xUnit does not run them
 * in parallel with each other.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Xunit;

namespace Program.Tests.WinFormUI
{
    [Collection("WinFormUI")]
    public class ButtonTests
    {
        // Pointer and click input as WinForms delivers it to the button.
        class PointerButton : UIButton
        {
            public void Enter() => OnMouseEnter(EventArgs.Empty);
            public void Leave() => OnMouseLeave(EventArgs.Empty);
            public void ClickAt(int x, int y) => OnClick(Ui.Left(x, y));
        }

        class PointerImageButton : UIImageButton
        {
            public void Enter() => OnMouseEnter(EventArgs.Empty);
            public void Leave() => OnMouseLeave(EventArgs.Empty);
        }

        [Fact]
        public void StateClickThatCancelsLeavesTheStateAndRaisesNoClick()
        {
            var button = new UIStateButton { Size = new Size(100, 30) };
            using (Ui.Host(button))
            {
                bool cancel = true, clicked = false;
                bool? changed = null;
                // Cancel is read from the captured flag, so flipping cancel changes the next
                // click's outcome.
                button.StateClick += (s, e) => e.Cancel = cancel;
                button.StateChanged += (s, e) => changed = e.State;
                button.Click += (s, e) => clicked = true;

                // Cancelled: StateEnable stays false, and neither StateChanged nor Click fires.
                button.PerformClick();
                Assert.False(button.StateEnable);
                Assert.Null(changed);
                Assert.False(clicked);

                cancel = false;
                // Not cancelled: the state turns on, StateChanged reports true, Click fires and
                // the back colour switches.
                button.PerformClick();
                Assert.True(button.StateEnable);
                Assert.True(changed);
                Assert.True(clicked);
                // ToArgb is compared because Color equality also compares names.
                Assert.Equal(button.SelectedBackColor.ToArgb(), button.BackColor.ToArgb());
            }
        }

        [Fact]
        public void HoverColourComesAndGoesAndADisabledButtonIgnoresInput()
        {
            var button = new PointerButton { ForeColor = Color.White, HoverForeColor = Color.Gold };
            using (Ui.Host(button))
            {
                int clicks = 0;
                button.Click += (s, e) => clicks++;
                button.Enter();
                Assert.True(button.IsMouseHover);
                Assert.Equal(Color.Gold, button.ForeColor);
                button.Leave();
                Assert.Equal(Color.White, button.ForeColor);
                button.ClickAt(5, 5);
                Assert.Equal(1, clicks);

                // Once disabled, entering sets no hover and keeps White, and the click adds
                // nothing to the count of 1.
                button.Enabled = false;
                button.Enter();
                button.ClickAt(5, 5);
                Assert.False(button.IsMouseHover);
                Assert.Equal(Color.White, button.ForeColor);
                Assert.Equal(1, clicks);
            }
        }

        [Fact]
        public void CaptionIsPaintedByTheButtonInsideItsRoundedCorners()
        {
            // A flat black button with no border, so red pixels can only come from the caption.
            var button = new UIButton { Text = "WWWW", Size = new Size(100, 30), Corner = 10, FlatStyle = FlatStyle.Flat, BackColor = Color.Black, ForeColor = Color.Red };
            button.FlatAppearance.BorderSize = 0;
            using (Ui.Host(button))
            using (var bitmap = Ui.Snap(button))
            {
                Assert.True(Ui.Count(bitmap, Color.Red) > 10);
                Assert.Equal("WWWW", button.Text);
                // The corner point falls outside the region cut by the 10-pixel corners, while the
                // centre (50, 15) is inside.
                Assert.False(button.Region.IsVisible(0, 0));
                Assert.True(button.Region.IsVisible(50, 15));
            }
        }

        [Fact]
        public void ImageButtonsShowTheirHoverAndStateImages()
        {
            var normal = new Bitmap(8, 8);
            var hover = new Bitmap(8, 8);
            var image = new PointerImageButton { NormalImage = normal, HoverImage = hover };
            // Placed at y 40 so it does not overlap the other button in the host.
            var state = new UIImageStateButton { OnImage = hover, OffImage = normal, Location = new Point(0, 40) };
            using (Ui.Host(image, state))
            {
                Assert.Same(normal, image.BackgroundImage);
                image.Enter();
                Assert.Same(hover, image.BackgroundImage);
                image.Leave();
                Assert.Same(normal, image.BackgroundImage);

                int changes = 0;
                state.StateChanged += (s, e) => changes++;
                Assert.Same(normal, state.BackgroundImage);
                state.PerformClick();
                Assert.True(state.On);
                Assert.Same(hover, state.BackgroundImage);
                // Setting On to its current value raises no StateChanged, so the count stays 1.
                state.On = true;
                Assert.Equal(1, changes);
            }
        }

        [Fact]
        public void SwitchFlipsOnClickAndDrawsItsKnobOnThatSide()
        {
            var button = new UISwitchButton { Size = new Size(90, 30), OnBackColor = Color.Green, OffBackColor = Color.Blue, OnText = "", OffText = "" };
            using (Ui.Host(button))
            {
                // Counts white pixels in the right half, x 45 to 89.
                int RightWhite(Bitmap b) => Ui.Count(b.Clone(new Rectangle(45, 0, 45, 30), b.PixelFormat), Color.White);
                int blankRight;
                using (var off = Ui.Snap(button))
                {
                    // Off: the white knob sits at the left, around (15, 15).
                    Assert.Equal(Color.White.ToArgb(), off.GetPixel(15, 15).ToArgb());
                    blankRight = RightWhite(off);
                }
                button.PerformClick();
                Assert.True(button.On);
                using (var on = Ui.Snap(button))
                {
                    // On: the knob moves right to (75, 15) and the left shows OnBackColor.
                    Assert.Equal(Color.White.ToArgb(), on.GetPixel(75, 15).ToArgb());
                    Assert.Equal(Color.Green.ToArgb(), on.GetPixel(15, 15).ToArgb());
                }
                // Off, the text stands at the right, away from the white knob.
                button.OffText = "Off";
                // A second click turns the switch off again, now with "Off" as its text.
                button.PerformClick();
                using (var off = Ui.Snap(button))
                    Assert.True(RightWhite(off) > blankRight + 5);
            }
        }
    }
}
