/*
 * Checks the ToastHelper pop-up and the SetTip extensions on a hosted button, pumping messages to
 * observe timed closing. A toast is sized and placed at an offset from an anchor control, then
 * hides after a delay, with or without a component container. A tip given as a control shows below
 * the button on pointer enter and hides on leave, and setting null detaches it. A text tip is
 * checked through TipExt's private popup store, read by reflection.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Xunit;

namespace Program.Tests.WinFormUI
{
    [Collection("WinFormUI")]
    public class PopupTests
    {
        // The pointer entering and leaving, as WinForms reports it to the control.
        class HoverButton : Button
        {
            /// <summary>
            /// These raise the protected mouse enter and leave handlers directly, without moving a
            /// real pointer.
            /// </summary>
            public void Enter() => OnMouseEnter(EventArgs.Empty);
            public void Leave() => OnMouseLeave(EventArgs.Empty);
        }

        [Fact]
        public void ToastShowsBesideTheControlAndClosesAfterTheDelay()
        {
            var button = new Button { Location = new Point(20, 20), Size = new Size(80, 30) };
            var content = new Label { Text = "Saved" };
            using (Ui.Host(button))
            using (var container = new Container())
            {
                var toast = new ToastHelper(button, content, container);
                // The offset (0, button height) puts the toast's top-left just below the button's
                // bottom-left. It closes after 300 ms, and Pump waits up to 4 s for that.
                toast.Show(new Size(120, 24), button, 0, button.Height, 300);
                Assert.True(content.Visible);
                Assert.Equal(new Size(120, 24), content.Size);
                Assert.Equal(button.PointToScreen(new Point(0, button.Height)), content.PointToScreen(Point.Empty));
                Assert.True(Ui.Pump(() => !content.Visible));

                // With no container the timer stands alone.
                var alone = new Label { Text = "Alone" };
                new ToastHelper(button, alone, null).Show(new Size(120, 24), button, 0, button.Height, 300);
                Assert.True(alone.Visible);
                Assert.True(Ui.Pump(() => !alone.Visible));
            }
        }

        [Fact]
        public void TipShowsWhileThePointerIsOverTheControl()
        {
            var button = new HoverButton { Location = new Point(20, 20), Size = new Size(80, 30) };
            var tip = new Panel { Size = new Size(60, 20) };
            using (Ui.Host(button))
            {
                // A tip given as a control appears below the button on pointer enter and hides on
                // leave. Setting null detaches it, so the next enter no longer shows it.
                button.SetTip(tip);
                button.Enter();
                Assert.True(tip.Visible);
                Assert.Equal(button.PointToScreen(new Point(0, button.Height)), tip.PointToScreen(Point.Empty));
                button.Leave();
                Assert.False(tip.Visible);

                button.SetTip((Control)null);
                button.Enter();
                Assert.False(tip.Visible);

                // A longer text set while the tip is hidden widens it.
                button.SetTip("tip");
                button.SetTip("a much longer tip");
                // popupStore is a private static dictionary keyed by control, read by reflection
                // to reach the button's popup.
                var popups = (System.Collections.Generic.Dictionary<Control, FocusPopup>)typeof(TipExt)
                    .GetField("popupStore", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).GetValue(null);
                Assert.True(popups[button].Width >= UIHelper.MeasureString("a much longer tip", button.Font).Width);
            }
        }
    }
}
