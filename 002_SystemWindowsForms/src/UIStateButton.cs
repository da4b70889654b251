/*
 * A flat UIButton with a selected state that switches between two sets of border size, border
 * colour, background and text colour. A click first asks the StateClick handlers, which may
 * cancel, and then flips StateEnable. Each assignment to StateEnable reapplies the matching set,
 * repaints and raises StateChanged. The colours start from RootTheme.Theme and the border sizes
 * start at zero.
 */
using System.Windows.Forms;
using System.Drawing;
using System;

namespace System.Windows.Forms
{
    /// <summary>
    /// 有选中状态的按钮
    /// </summary>
    public class UIStateButton : UIButton
    {
        #region Properties

        /// <summary>
        /// 默认背景色
        /// </summary>
        public Color DefaultBackColor { get; set; } = RootTheme.Theme.DefaultBackColor;

        /// <summary>
        /// 选中时的背景色
        /// </summary>
        public Color SelectedBackColor { get; set; } = RootTheme.Theme.SelectedBackColor;

        /// <summary>
        /// 默认边框色
        /// </summary>
        public Color DefaultBorderColor { get; set; } = RootTheme.Theme.DefaultBorderColor;

        /// <summary>
        /// 选中时的边框色
        /// </summary>
        public Color SelectedBorderColor { get; set; } = RootTheme.Theme.SelectedBorderColor;

        /// <summary>
        /// 默认文本色
        /// </summary>
        public Color DefaultForeColor { get; set; } = RootTheme.Theme.DefaultForeColor;

        /// <summary>
        /// 选中时的文本色
        /// </summary>
        public Color SelectedForeColor { get; set; } = RootTheme.Theme.SelectedForeColor;

        /// <summary>
        /// 默认时边框大小
        /// </summary>
        public int DefaultBorderSize { get; set; }

        /// <summary>
        /// 选中时的边框大小
        /// </summary>
        public int SelectedBorderSize { get; set; }

        private bool stateEnable = false;
        public bool StateEnable
        {
            get
            {
                return stateEnable;
            }
            set
            {
                // Unlike On in UIImageStateButton, assigning the same value still reapplies the
                // style and raises StateChanged.
                stateEnable = value;
                UpdateStateUI();
                Invalidate();
                StateChanged?.Invoke(this, new StateEventArgs { State = stateEnable });
            }
        }

        public event EventHandler<StateEventArgs> StateChanged;
        public event EventHandler<StateButtonEventArgs> StateClick;

        #endregion

        public UIStateButton()
        {
            FlatStyle = FlatStyle.Flat;
            // Property initialisers have already run, so the theme colours are applied as the
            // unselected look. Later changes to the colour or size properties show only at the
            // next StateEnable assignment.
            UpdateStateUI();
        }

        #region Private

        private void UpdateStateUI()
        {
            if (stateEnable)
            {
                FlatAppearance.BorderSize = SelectedBorderSize;
                FlatAppearance.BorderColor = SelectedBorderColor;
                BackColor = SelectedBackColor;
                ForeColor = SelectedForeColor;
            }
            else
            {
                FlatAppearance.BorderSize = DefaultBorderSize;
                FlatAppearance.BorderColor = DefaultBorderColor;
                BackColor = DefaultBackColor;
                ForeColor = DefaultForeColor;
            }
        }

        #endregion

        protected override void OnClick(EventArgs e)
        {
            // When EnabledExt.IsEnabled returns false, the click is swallowed and no Click event
            // is raised.
            if (!EnabledExt.IsEnabled(this))
                return;
            StateButtonEventArgs args = new StateButtonEventArgs();
            StateClick?.Invoke(this, args);
            // A handler that sets Cancel stops both the toggle and the base Click event.
            if (args.Cancel)
                return;
            // Toggling before base.OnClick lets Click handlers read the new StateEnable.
            StateEnable = !StateEnable;
            base.OnClick(e);
        }
    }

    /// <summary>
    /// Passed to StateClick so a handler can veto the toggle.
    /// </summary>
    public class StateButtonEventArgs : EventArgs
    {
        public bool Cancel { get; set; }
    }

    public class StateEventArgs : EventArgs
    {
        public bool State { get; set; }
    }
}
