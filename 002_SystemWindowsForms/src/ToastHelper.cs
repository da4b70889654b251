/*
 * Shows a content control inside a UIPopup next to a bound control and, when a display time is
 * given, closes it again with a WinForms timer. The constructor binds the control and content and
 * creates the popup. Show sizes the popup, opens it and (re)starts the timer. The timer's tick
 * stops the timer and closes the popup through InvokeExt.SafeInvoke on the bound control.
 * Destroying the bound control's handle disposes the timer, content and popup. Disposing this
 * component detaches that handler and drops the popup.
 */
using System.ComponentModel;
using System.Drawing;

namespace System.Windows.Forms
{
    public class ToastHelper : Component
    {
        #region Properties

        private Control bindControl;

        public Control Content { get; private set; }

        private UIPopup popup;

        private Timer tipTimer;

        #endregion

        #region Constructor

        /// <summary>
        /// If either control is null, Bind returns without binding and leaves Content and popup
        /// null. The component is still added to a non-null container.
        /// </summary>
        public ToastHelper(Control control, Control content,IContainer container)
        {
            Bind(control, content);
            container?.Add(this);
        }

        #endregion

        public void Show(Size size, Control control, int left = 0, int top = 0, int displayTimeMS = 1500)
        {
            popup.Size = Content.Size = size;
            popup?.Show(control, left, top);
            if (displayTimeMS > 0)
            {
                if (tipTimer == null)
                {
                    // The timer is created on the first timed Show and reused afterwards. When
                    // this component sits in a container, the timer is added to that container as
                    // well.
                    tipTimer = this.Container == null ? new Timer() : new Timer(this.Container);
                    tipTimer.Disposed += TipTimer_Disposed;
                    tipTimer.Interval = displayTimeMS;
                    tipTimer.Tick += (sender, e) =>
                    {
                        tipTimer.Stop();
                        InvokeExt.SafeInvoke(bindControl, () =>
                        {
                            popup?.Close();
                        });
                    };
                }
                else
                {
                    tipTimer.Interval = displayTimeMS;
                }
                // Stopping before starting restarts the countdown, so a new Show while a close is
                // pending keeps the popup open for the full new time.
                tipTimer.Stop();
                tipTimer.Start();
            }
        }

        #region Private

        /// <summary>
        /// 处理tipTimer的销毁事件，处理代码目前为空
        /// </summary>
        private void TipTimer_Disposed(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// 绑定控件和内容至当前对象
        /// </summary>
        /// <param name="control">绑定的控件</param>
        /// <param name="content">绑定的内容，不要重复绑定</param>
        private void Bind(Control control, Control content)
        {
            if (control == null)
                return;
            if (content == null)
                return;
            bindControl = control;
            control.HandleDestroyed += Control_HandleDestroyed;
            this.Content = content;
            popup = new UIPopup(content);
        }

        /// <summary>
        /// 处理绑定的控件中的控件销毁事件
        /// </summary>
        private void Control_HandleDestroyed(object sender, EventArgs e)
        {
            tipTimer?.Dispose();
            Content?.Dispose();
            popup?.Dispose();
        }

        /// <summary>
        /// 解绑控件，主要是控件，已经UIPopup
        /// </summary>
        private void UnBind()
        {
            if (bindControl != null)
                bindControl.HandleDestroyed -= Control_HandleDestroyed;
            popup?.Dispose();
            popup = null;
        }

        #endregion

        protected override void Dispose(bool disposing)
        {
            UnBind();
            base.Dispose(disposing);
        }
    }
}
