/*
 * Serves as a base for controls that paint themselves. Both border colours are copied from
 * RootTheme.Theme when each instance is constructed, so a later theme change does not reach
 * existing controls. Derived types call SetStyleFlags to turn on user painting and double
 * buffering, and assign through Set to get a repaint on each real change.
 */
using System.ComponentModel;

namespace System.Windows.Forms
{
    /// <summary>
    /// 控件模版
    /// </summary>
    public class UIControl : Control
    {
    /// <summary>
    /// 获取或设置默认边框颜色
    /// </summary>
    public Drawing.Color DefaultBoderColor { get; set; } = RootTheme.Theme.DefaultBorderColor;
        /// <summary>
        /// 获取或设置选中颜色
        /// </summary>
    public Drawing.Color SelectedBoderColor { get; set; } = RootTheme.Theme.SelectedBorderColor;

        /// <inheritdoc/>
        public UIControl()
        {

        }
        /// <summary>
        /// 鼠标是否悬浮上去
        /// </summary>
        [Browsable(false)]
        public bool IsHover = false;
        /// <summary>
        /// 是否点击按下
        /// </summary>
        [Browsable(false)]
        public bool IsPress = false;

        /// <summary>
        /// 触发事件
        /// 并且检查与当前值不同时
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="field">需要赋值的域</param>
        /// <param name="newValue">新值</param>
        /// <param name="propertyName">属性名称</param>
        /// <returns>是否已经赋值 true:是,false否</returns>
        protected bool Set<T>(ref T field, T newValue,
              [Runtime.CompilerServices.CallerMemberName] string propertyName = "")
        {
            // Unlike UIButton.Set, no change event is raised here; an unequal value is stored and
            // the control is invalidated, and an equal value returns false with no repaint.
            if (Collections.Generic.EqualityComparer<T>.Default.Equals(field, newValue))
            {
                return false;
            }
            field = newValue;
            Invalidate();
            return true;
        }
        /// <summary>
        /// 设置重绘样式
        /// </summary>
        /// <param name="supportTransparent"></param>
        /// <param name="selectable"></param>
        /// <param name="resizeRedraw"></param>
        protected void SetStyleFlags(bool supportTransparent = true, bool selectable = true, bool resizeRedraw = false)
        {
            // Double buffering and user painting are always turned on, so OnPaint does all the
            // drawing.
            this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            this.SetStyle(ControlStyles.DoubleBuffer, true);
            this.SetStyle(ControlStyles.UserPaint, true);
            this.SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
            // Each flag here can only be turned on; passing false leaves that style as it already
            // was rather than clearing it.
            if (supportTransparent)
            {
                this.SetStyle(ControlStyles.SupportsTransparentBackColor, true);
            }
            if (selectable)
            {
                SetStyle(ControlStyles.Selectable, true);
            }
            if (resizeRedraw)
            {
                SetStyle(ControlStyles.ResizeRedraw, true);
            }
            this.DoubleBuffered = true;
            // Applies the style bits just set to the existing window.
            this.UpdateStyles();
        }
    }
}
