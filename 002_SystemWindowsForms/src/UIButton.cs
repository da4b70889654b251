/*
 * Paints a Button's text itself so it stays centred on one line with an ellipsis, and can also
 * clip the button to rounded corners, swap the text colour on hover and ignore input. Input is
 * ignored while EnabledExt.IsEnabled reports the button as disabled. In OnPaint the isDrawing flag
 * makes the overridden Text getter return an empty string, so base.OnPaint draws only the frame,
 * and the stored text is then drawn on top. OnMouseEnter and OnMouseLeave share markForeColor,
 * which holds the colour saved on entry so it can be restored on leave. TipExt is a separate
 * static registry that keeps one FocusPopup per control and drops it when that control is
 * disposed.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using LibWinFormUI.Themes;

namespace System.Windows.Forms
{
    /// <summary>
    /// 自绘按钮
    /// </summary>
    public class UIButton : Button, INotifyPropertyChanged
    {
        /// <summary>
        /// Created only on the first SetTip call that has non-empty text or finds a tip already in
        /// place, and reused after that.
        /// </summary>
        private ToolTip tip;
        /// <summary>
        /// Owns the ToolTip created in SetTip, so disposing this container in Dispose also disposes
        /// the tip.
        /// </summary>
        private System.ComponentModel.IContainer components;
    public Theme Theme => RootTheme.Theme;

        /// <summary>
        /// 按钮字符串
        /// </summary>
        private string text = string.Empty;
        /// <summary>
        /// 提示
        /// </summary>
        private string toolTip;
        /// <inheritdoc/>
        public event PropertyChangedEventHandler PropertyChanged;
        /// <inheritdoc/>
        public string ToolTip
        {
            // Setting this to null or an empty string before any tip exists creates nothing; once
            // a tip exists, the value is passed on to it.
            get { return toolTip; }
            set
            {
                toolTip = value;
                SetTip(toolTip);
            }
        }

        /// <inheritdoc/>
        public override string Text
        {
            get
            {
                // Base painting reads Text through this getter, so returning an empty string while
                // isDrawing is set stops base.OnPaint from drawing the text a second time under
                // the custom one.
                if (isDrawing)
                {
                    return "";
                }
                return text;
            }
            set
            {
                // The value is kept only in the private field, and the getter and OnPaint read it
                // from there.
                text = value;
                Invalidate();
            }
        }

        /// <summary>
        /// True only for the span of the base.OnPaint call inside OnPaint.
        /// </summary>
        private bool isDrawing;
        private int corner = 0;
        /// <summary>
        /// 圆角值
        /// </summary>
        public int Corner
        {
            get
            {
                return corner;
            }
            set
            {
                // The rounded region is applied in OnPaint only when this is above zero and
                // FlatAppearance.BorderSize is 0.
                corner = value;
                Invalidate();
            }
        }
        private Color? hoverForeColor;

        /// <summary>
        /// 鼠标悬浮上去的文字颜色 默认 null 就是鼠标悬浮上去不变颜色
        /// </summary>
        public Color? HoverForeColor
        {
            get { return hoverForeColor; }
            set
            {
                // No repaint is requested here; the new colour is used on the next mouse enter.
                hoverForeColor = value;
            }
        }
        private bool isMouseHover;
        /// <summary>
        /// 鼠标是否悬浮上去
        /// </summary>
        public bool IsMouseHover
        {
            get
            {
                // Reports false while disabled, whatever the stored flag holds; OnMouseLeave reads
                // the field directly for that reason.
                if (!EnabledExt.IsEnabled(this))
                {
                    return false;
                }
                return isMouseHover;
            }
            set
            {
                isMouseHover = value;
            }
        }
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
              [System.Runtime.CompilerServices.CallerMemberName] string propertyName = "")
        {
            // Uses EqualityComparer<T>.Default, so an equal value leaves the field untouched,
            // raises no event and returns false; CallerMemberName fills in the name of the calling
            // property.
            if (System.Collections.Generic.EqualityComparer<T>.Default.Equals(field, newValue))
            {
                return false;
            }
            field = newValue;
            RaisePropertyChanged(propertyName);
            return true;
        }
        /// <inheritdoc/>
        protected override bool ShowFocusCues
        {
            // Returning false keeps the focus rectangle from being drawn over the custom paint.
            get { return false; }
        }
        /// <inheritdoc/>
        protected override bool ShowKeyboardCues
        {
            get { return true; }
        }

        /// <inheritdoc/>
        public UIButton()
        {
        }
        /// <summary>
        /// 设置提示
        /// </summary>
        private void SetTip(string text)
        {
            // Clearing the text before a tip has ever been made is a no-op, so no container is
            // allocated for buttons that never get a tip.
            if (string.IsNullOrEmpty(text) && tip == null)
            {
                return;
            }
            if (tip == null)
            {
                this.components = new System.ComponentModel.Container();
                this.tip = new ToolTip(components);
            }
            // After the first tip exists, an empty or null value is passed straight to SetToolTip
            // instead of being skipped.
            this.tip.SetToolTip(this, text);
        }
        /// <summary>
        /// 释放资源
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            // Only a managed dispose (disposing true) releases the container, which in turn
            // releases the ToolTip.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        /// <summary>
        /// 触发属性已经更改的事件
        /// </summary>
        public void RaisePropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        /// <inheritdoc/>
        protected override void OnKeyDown(KeyEventArgs kevent)
        {
            // This and the other input overrides below drop the event before base raises it, so
            // handlers attached to the button never see input while it reports disabled.
            if (!EnabledExt.IsEnabled(this))
            {
                return;
            }
            base.OnKeyDown(kevent);
        }
        /// <inheritdoc/>
        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            if (!EnabledExt.IsEnabled(this))
            {
                return;
            }
            base.OnKeyPress(e);
        }
        /// <summary>
        /// 当点击按钮时，触发OnClick方法。
        /// </summary>
        /// <param name="e">包含事件数据的EventArgs</param>
        protected override void OnClick(EventArgs e)
        {
            if (!EnabledExt.IsEnabled(this))
            {
                return;
            }
            base.OnClick(e);
        }
        /// <inheritdoc/>
        protected override void OnMouseDown(MouseEventArgs mevent)
        {
            if (!EnabledExt.IsEnabled(this))
            {
                return;
            }
            base.OnMouseDown(mevent);
        }
        /// <inheritdoc/>
        protected override void OnMouseUp(MouseEventArgs mevent)
        {
            if (!EnabledExt.IsEnabled(this))
            {
                return;
            }
            base.OnMouseUp(mevent);
        }
        /// <inheritdoc/>
        protected override void OnMouseEnter(EventArgs e)
        {
            if (!EnabledExt.IsEnabled(this))
            {
                return;
            }
            // Goes through the property setter, which stores into the same field that OnMouseLeave
            // checks.
            IsMouseHover = true;
            if (HoverForeColor != null)
            {
                // Example: with ForeColor Black and HoverForeColor Red, entering saves Black and
                // sets Red; if ForeColor is already Red, nothing is saved and markForeColor keeps
                // its previous value.
                if (this.ForeColor != HoverForeColor)
                {
                    markForeColor = this.ForeColor;
                    this.ForeColor = HoverForeColor.Value;
                }
            }
            base.OnMouseEnter(e);
        }
        /// <summary>
        /// Holds the colour saved by OnMouseEnter, read back only by OnMouseLeave.
        /// </summary>
        private Color markForeColor;
        /// <inheritdoc/>
        protected override void OnMouseLeave(EventArgs e)
        {
            // A button disabled while hovered still leaves, so its hover colour is restored.
            if (!EnabledExt.IsEnabled(this) && !isMouseHover)
            {
                return;
            }
            // The guard above reads the field rather than IsMouseHover, because the property
            // always reports false while disabled and would block the restore.
            IsMouseHover = false;
            if (HoverForeColor != null)
            {
                // The saved colour is restored only if ForeColor is still the hover colour; if
                // code changed ForeColor to Blue during the hover, Blue is kept.
                if (this.ForeColor == HoverForeColor)
                {
                    this.ForeColor = markForeColor;
                }
            }
            base.OnMouseLeave(e);
        }
        /// <inheritdoc/>
        protected override void OnMouseDoubleClick(MouseEventArgs e)
        {
            if (!EnabledExt.IsEnabled(this))
            {
                return;
            }
            base.OnMouseDoubleClick(e);
        }
        /// <inheritdoc/>
        protected override void OnMouseClick(MouseEventArgs e)
        {
            if (!EnabledExt.IsEnabled(this))
            {
                return;
            }
            base.OnMouseClick(e);
        }
        /// <inheritdoc/>
        protected override void OnMouseWheel(MouseEventArgs e)
        {
            if (!EnabledExt.IsEnabled(this))
            {
                return;
            }
            base.OnMouseWheel(e);
        }
        /// <inheritdoc/>
        protected override void OnPaintBackground(PaintEventArgs pevent)
        {
            base.OnPaintBackground(pevent);
        }
        /// <inheritdoc/>
        protected override void OnPaint(PaintEventArgs pevent)
        {
            // The rounded clip is applied only when there is no flat border to draw.
            if (Corner > 0)
            {
                if (this.FlatAppearance.BorderSize == 0)
                {
                    pevent.Graphics.SmoothingMode = Drawing.Drawing2D.SmoothingMode.AntiAlias;
                    pevent.Graphics.InterpolationMode = Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
                    pevent.Graphics.CompositingQuality = Drawing.Drawing2D.CompositingQuality.HighQuality;
                    // The Region is rebuilt from the current client size on every paint, so it
                    // follows resizes; Corner is used as the side of each corner arc's box.
                    this.Region = new Drawing.Region(UIHelper.GetBorderGraphicsPath(this.ClientRectangle.Width, this.ClientRectangle.Height, this.Corner));                    //控件外框剪裁
                }
            }
            // Custom text drawing runs only when there is no Image and the stored text is
            // non-empty; otherwise base paints everything.
            if (this.Image == null && !string.IsNullOrEmpty(text))
            {
                // The flag must be cleared right after base.OnPaint, or Text would keep returning
                // an empty string to every other caller.
                isDrawing = true;
                base.OnPaint(pevent);
                isDrawing = false;
                using (Drawing.SolidBrush brush = new Drawing.SolidBrush(this.ForeColor))
                {
                    var region = this.ClientRectangle;
                    // NoWrap plus EllipsisCharacter keeps the text on one line, cut with "..."
                    // when it is wider than the client area.
                    using (var sf = new Drawing.StringFormat(Drawing.StringFormatFlags.NoWrap))
                    {
                        sf.Alignment = Drawing.StringAlignment.Center;
                        sf.Trimming = Drawing.StringTrimming.EllipsisCharacter;
                        sf.LineAlignment = Drawing.StringAlignment.Center;
                        pevent.Graphics.DrawString(text, this.Font, brush, region, sf);
                    }
                }
            }
            else
            {
                // With an Image or empty text, base draws normally, and Text returns the stored
                // text because isDrawing is false.
                base.OnPaint(pevent);
            }
        }
    }
    #region 提示管理类
    /// <summary>
    /// 提示管理
    /// </summary>
    public static class TipExt
    {
        /// <summary>
        /// Padding in pixels added on each side of measured tip text, so each dimension grows by 4.
        /// </summary>
        static int Span = 2;
        /// <summary>
        /// Static and keyed by control, so entries stay until SetTip is called with null for that
        /// control or the control is disposed.
        /// </summary>
        static Dictionary<Control, FocusPopup> popupStore = new Dictionary<Control, FocusPopup>();
        /// <summary>
        /// 控件销毁时移除其提示
        /// </summary>
        private static void Ctrl_Disposed(object sender, EventArgs e)
        {
            // The cast to Control picks the Control overload for the null argument, which disposes
            // and removes this control's entry.
            SetTip((Control)sender, (Control)null);
        }
        /// <summary>
        /// 绑定指定的控件和额外的控件提示
        /// </summary>
        /// <param name="ctrl">控件</param>
        /// <param name="content">额外的内容</param>
        public static void SetTip(this Control ctrl, Control content)
        {

            // A null control is ignored; a null content removes any existing popup for the
            // control.
            if (ctrl == null)
            {
                return;
            }
            if (content == null)
            {
                if (popupStore.ContainsKey(ctrl))
                {
                    popupStore[ctrl]?.Dispose();
                    popupStore.Remove(ctrl);
                }
                return;
            }
            if (popupStore.ContainsKey(ctrl))
            {
                FocusPopup existing = popupStore[ctrl];
                // Binding the same content again is a no-op; different content disposes the old
                // popup before the new one is created.
                if (content == existing.Content)
                {
                    return;
                }
                popupStore[ctrl]?.Dispose();
                popupStore.Remove(ctrl);
            }
            FocusPopup popup = new FocusPopup(ctrl, content);
            popupStore.Add(ctrl, popup);
            // Removing before adding keeps exactly one Disposed subscription, however many times
            // SetTip is called for the same control.
            ctrl.Disposed -= Ctrl_Disposed;
            ctrl.Disposed += Ctrl_Disposed;
        }
        /// <summary>
        /// 绑定指定鼠标悬浮到控件上的字符串
        /// </summary>
        /// <param name="ctrl">控件</param>
        /// <param name="text">需要显示的字符串</param>
        public static void SetTip(this Control ctrl, string text)
        {
            if (ctrl == null)
            {
                return;
            }
            // Only null removes the tip; an empty string still creates or updates a text tip.
            if (text == null)
            {
                if (popupStore.ContainsKey(ctrl))
                {
                    popupStore[ctrl]?.Dispose();
                    popupStore.Remove(ctrl);
                }
                return;
            }
            if (popupStore.ContainsKey(ctrl))
            {
                // Assumes an existing entry was made by the string overload, whose panel has the
                // label as its first child; content bound through the Control overload may not
                // follow this layout, and content with no child is replaced by a new text tip.
                FocusPopup existing = popupStore[ctrl];
                if (existing.Content.Controls.Count > 0)
                {
                    // Changing the label text raises Lbl_TextChanged, which resizes the popup to
                    // fit the new text.
                    existing.Content.Controls[0].Text = text;
                    return;
                }
                existing.Dispose();
                popupStore.Remove(ctrl);
            }
            Label label = new Label();
            label.AutoSize = true;
            label.Text = text;
            label.Font = ctrl.Font;
            label.BorderStyle = BorderStyle.None;
            label.BackColor = Drawing.SystemColors.Control;
            label.TextChanged += Lbl_TextChanged;
            UIBorderPanel panel = new UIBorderPanel();
            panel.Controls.Add(label);
            // Example: text measuring 50.3 by 17.6 gives a panel of (int)54.3 = 54 by (int)21.6 =
            // 21 pixels.
            var size = UIHelper.MeasureString(text, ctrl.Font);
            int h = (int)(size.Height + Span * 2);
            // The panel's Tag holds its height, and Lbl_TextChanged updates it when the text
            // changes.
            panel.Tag = h;
            panel.Size = new Drawing.Size((int)(size.Width + Span * 2), h);
            label.Location = new Drawing.Point((panel.Width - label.Width) / 2, (panel.Height - label.Height) / 2);
            FocusPopup popup = new FocusPopup(ctrl, panel);
            // Lbl_TextChanged uses this back-reference to find the popup that needs resizing.
            label.Tag = popup;
            popupStore.Add(ctrl, popup);
            ctrl.Disposed -= Ctrl_Disposed;
            ctrl.Disposed += Ctrl_Disposed;
        }
        /// <summary>
        /// 文本改变回调
        /// </summary>
        private static void Lbl_TextChanged(object sender, EventArgs e)
        {
            // The handler returns quietly unless the sender is a Label whose Tag is a FocusPopup
            // and which has a parent.
            if (!(sender is Label label))
            {
                return;
            }
            if (!(label.Tag is FocusPopup popup))
            {
                return;
            }
            if (!(label.Parent is Control ctrl))
            {
                return;
            }
            //添加悬停数据
            var size = UIHelper.MeasureString(label.Text, label.Font);
            int h = (int)(size.Height + Span * 2);
            // Sizes are recomputed the same way as in SetTip: measured size plus Span on each
            // side, with the height also stored in the parent's Tag.
            ctrl.Tag = h;
            popup.Size = new Drawing.Size((int)(size.Width + Span * 2), h);
            ctrl.Refresh();
        }
    }
    #endregion
}
