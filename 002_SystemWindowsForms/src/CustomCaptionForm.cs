/*
 * Replaces the standard window frame with a borderless form that paints its own caption strip,
 * title and close button. It answers Windows hit-test messages so the strip drags the window and
 * the close button highlights on hover. Hit testing in WndProc sets HoverCloseButton, which
 * OnPaint reads to color the button and OnClick reads to decide whether to close. When
 * CreateParams finds DWM composition on, SetDwmAttribute extends the frame into the client area;
 * otherwise the class style asks for a drop shadow. DisableShutdown turns close requests into
 * hiding plus a SysCommandHandler call.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms.VisualStyles;

namespace System.Windows.Forms
{
    public class CustomCaptionForm : BaseForm
    {
        private const int WM_NCHITTEST = 0x84;
        private const int WM_SYSCOMMAND = 0x112;
        private const int WM_CLOSE = 0x10;
        private const int SC_MINIMIZE = 0xF020;
        private const int SC_MAXIMIZE = 0xF030;
        private const int SC_RESTORE = 0xF120;
        public const int SC_CLOSE = 0xF060;
        private const int WM_NCPAINT = 0x85;
        private const int WM_ACTIVATEAPP = 0x1C;
        private const int HTCLIENT = 1;
        private const int HTCAPTION = 2;
        [System.Runtime.InteropServices.DllImport("Gdi32.dll")]
        private static extern IntPtr CreateRoundRectRgn(int nLeftRect, int nTopRect, int nRightRect, int nBottomRect, int nWidthEllipse, int nHeightEllipse);
        /// <summary>
        /// Called with the command code when a close request is turned into hiding; it receives
        /// SC_CLOSE both for the system-menu close and for WM_CLOSE.
        /// </summary>
        public OnSystemCommandEventHandler SysCommandHandler;

        /// <summary>
        /// Backs Corner; setting this field directly skips the Region update that the property
        /// performs.
        /// </summary>
        public int corner=0;

        /// <summary>
        /// 禁用关闭按钮功能
        /// </summary>
        public bool DisableShutdown { get; set; }
        public bool DisableShadow { get; set; }

        public Color CaptionColor
        {
            get
            {
                return captionColor;
            }
            set
            {
                captionColor = value;
                this.Invalidate();
            }
        }

        /// <summary>
        /// Clips the window to a rounded shape for positive values, or to a plain rectangle
        /// otherwise. The region uses the size at the moment of setting, and OnSizeChanged does not
        /// rebuild it, so set this after the form has been sized.
        /// </summary>
        public int Corner
        {
            get
            {
                return this.corner;
            }
            set
            {
                this.corner = value;
                if (this.corner > 0)
                {
                    this.Region = new Region(UIHelper.GetBorderGraphicsPath(this.Width, this.Height, corner));
                }
                else
                {
                    this.Region = new Region(new Rectangle(0, 0, this.Width, this.Height));
                }
            }
        }

        /// <summary>
        /// Unscaled caption height; painting and hit testing scale it with ScaleWidth, and it
        /// bounds the draggable caption strip.
        /// </summary>
        public int CaptionHeight { get; set; } = 34;

        /// <summary>
        /// Backing field of CaptionColor; assigning it here skips the repaint that the property
        /// requests.
        /// </summary>
        public Color captionColor = Color.Black;

        private bool showCloseButton = true;
        public bool ShowCloseButton
        {
            get
            {
                return showCloseButton;
            }
            set
            {
                showCloseButton = value;
                this.Invalidate();
            }
        }

        public Color CloseBtnForeColor { get; set; } = Color.White;
        /// <summary>
        /// Set only by the WM_NCHITTEST handling in WndProc while the cursor is over the close
        /// button; OnPaint uses it to choose a red background, and OnClick uses it to decide
        /// whether to close.
        /// </summary>
        [Browsable(false)]
        public bool HoverCloseButton { get; private set; }
        /// <summary>
        /// Recomputed on every size change so the button stays near the right edge of the caption.
        /// </summary>
        [Browsable(false)]
        public Rectangle CloseButtonRectangle { get; private set; }

        private bool canUserClose;
        public bool CanUserClose
        {
            get
            {
                return canUserClose;
            }
            set
            {
                canUserClose = value;
            }
        }

        /// <summary>
        /// Null means OnPaint draws no border.
        /// </summary>
        private Color? borderColor = null;
        public Color? BorderColor
        {
            get
            {
                return borderColor;
            }
            set
            {
                borderColor = value;
            }
        }

        /// <summary>
        /// When true, hit testing lets the right edge and the lower-right corner act as resize
        /// areas, with their width taken from Padding.
        /// </summary>
        public bool CanResize { get; set; }

        /// <summary>
        /// A padding of 1 keeps child controls off the one-pixel border and sets the width of the
        /// resize strip. OnSizeChanged is called directly so CloseButtonRectangle exists before the
        /// first paint.
        /// </summary>
        public CustomCaptionForm()
        {
            this.FormBorderStyle = FormBorderStyle.None;
            this.DoubleBuffered = true;
            this.SetStyle(ControlStyles.ResizeRedraw, true);
            StartPosition = FormStartPosition.CenterScreen;
            OnSizeChanged(EventArgs.Empty);
            this.Padding = new Padding(1);
            SetDwmAttribute();
            #region 解决窗体加载不完全的问题
            this.Load += new EventHandler(Form_Load);
            this.Shown += new EventHandler(Form_Shown);
            #endregion
        }

        #region 解决窗体加载不完全的问题
        /// <summary>
        /// SetDwmAttribute is repeated on Load and Shown because it needs the handle and
        /// m_aeroEnabled, which are only set once CreateParams has been read.
        /// </summary>
        private void Form_Shown(object sender, EventArgs e)
        {
            SetDwmAttribute();
        }

        private void Form_Load(object sender, EventArgs e)
        {
            SetDwmAttribute();
        }
        #endregion

        private void BtnClose_Click(object sender, EventArgs e)
        {
            Close();
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            // Example: with Width 400 and CaptionHeight 34, the button top is (34 - 20) / 2 = 7
            // and its left edge is 400 minus the scaled 25, giving a scaled 20 by 20 square.
            CloseButtonRectangle = new Rectangle(this.Width - UIDPI.ScaleWidth(25), (CaptionHeight - 20) / 2, UIDPI.ScaleWidth(20), UIDPI.ScaleHeight(20));
        }

        /// <summary>
        /// The order matters: the caption background comes first, then the title and the optional
        /// border, and the close button last so it sits on top of the caption fill.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            var rect = new Rectangle(0, 0, this.ClientSize.Width, CaptionHeight.ScaleWidth());
            using (var brush = new SolidBrush(CaptionColor))
            {
                e.Graphics.FillRectangle(brush, rect);

            }
            DrawTitle(e.Graphics, rect);
            if (borderColor != null)
            {
                GDIExt.DrawBorder(e.Graphics, this.ClientRectangle, borderColor.Value, 1, ButtonBorderStyle.Solid);
            }
            DrawCloseButton(e.Graphics);
        }

        /// <summary>
        /// Overridable title painter; the text starts 10 scaled pixels from the left and is
        /// centered vertically, so a 34-pixel strip with 16-pixel-high text gives a top of 9.
        /// </summary>
        protected virtual void DrawTitle(Graphics g, Rectangle rect)
        {
            var size = UIHelper.MeasureString(Text, this.Font);
            var height = size.Height;
            using (var brush = new SolidBrush(ForeColor))
            {
                g.DrawString(Text, Font, brush, 10.ScaleWidth(), (rect.Height - height) / 2);
            }
        }

        /// <summary>
        /// Draws nothing when the button is hidden or before OnSizeChanged has produced a
        /// rectangle. The background is red while hovered and caption-colored otherwise, and the
        /// glyph "r" from Webdings is centered in CloseBtnForeColor.
        /// </summary>
        private void DrawCloseButton(Graphics g)
        {
            if (!ShowCloseButton)
            {
                return;
            }
            if (g == null)
            {
                return;
            }
            if (CloseButtonRectangle.IsEmpty)
            {
                return;
            }

            using (var font = new Font("Webdings", 11.25F, FontStyle.Bold))
            {
                using (var stfBut = new StringFormat())
                {
                    stfBut.Alignment = StringAlignment.Center;
                    stfBut.LineAlignment = StringAlignment.Center;

                    using (var brushText = new SolidBrush(CloseBtnForeColor))
                    using (var brushBg = (HoverCloseButton ? new SolidBrush(Color.Red) : new SolidBrush(CaptionColor)))
                    {
                        g.FillRectangle(brushBg, CloseButtonRectangle);
                        g.DrawString("r", font, brushText, CloseButtonRectangle, stfBut);
                    }
                }
            }
        }

        /// <summary>
        /// Closing depends on the HoverCloseButton flag set during hit testing. The point is
        /// rechecked when the event carries a location, and a click without mouse data closes on
        /// the hover flag alone.
        /// </summary>
        protected override void OnClick(EventArgs e)
        {
            base.OnClick(e);
            var mouseEvent = e as MouseEventArgs;
            if (HoverCloseButton)
            {
                if ((mouseEvent != null && CloseButtonRectangle.Contains(mouseEvent.Location)) || mouseEvent == null)
                {
                    // Cleared first so the button is not still highlighted if the form is shown
                    // again.
                    HoverCloseButton = false;
                    Close();
                }
            }
        }

        /// <summary>
        /// Layout passed to DwmExtendFrameIntoClientArea; the field order must match the native
        /// structure.
        /// </summary>
        public struct MARGINS
        {
            /// <summary>
            /// Width of left border that retains its size
            /// </summary>
            public int leftWidth;
            /// <summary>
            /// Width of right border that retains its size
            /// </summary>
            public int rightWidth;
            /// <summary>
            /// Height of top border that retains its size
            /// </summary>
            public int topHeight;
            /// <summary>
            /// Height of bottom border that retains its size
            /// </summary>
            public int bottomHeight;
        }

        [System.Runtime.InteropServices.DllImport("dwmapi.dll")]
        public static extern int DwmExtendFrameIntoClientArea(IntPtr hWnd, ref MARGINS pMarInset);

        [System.Runtime.InteropServices.DllImport("dwmapi.dll")]
        public static extern int DwmSetWindowAttribute(IntPtr hwnd, int attr, ref int attrValue, int attrSize);

        [System.Runtime.InteropServices.DllImport("dwmapi.dll")]
        public static extern int DwmIsCompositionEnabled(ref int pfEnabled);

        /// <summary>
        /// Set only in CreateParams; until then it is false and SetDwmAttribute does nothing.
        /// </summary>
        private bool m_aeroEnabled;

        /// <summary>
        /// Sets a DWM window attribute and extends the frame one pixel into the top of the client
        /// area so that DWM draws around the borderless window. Reading Handle creates the window
        /// if it does not exist yet.
        /// </summary>
        private void SetDwmAttribute()
        {
            if (m_aeroEnabled == true && !DisableShadow)
            {
                var v = 2;
                DwmSetWindowAttribute(this.Handle, 2, ref v, 4);
                MARGINS margins = new MARGINS
                {
                    bottomHeight = 0,
                    leftWidth = 0,
                    rightWidth = 0,
                    topHeight = 1
                };
                DwmExtendFrameIntoClientArea(this.Handle, ref margins);
            }
        }

        /// <summary>
        /// Commands are intercepted before base handling; hit tests are post-processed after it so
        /// the default result can be overwritten.
        /// </summary>
        protected override void WndProc(ref Message m)
        {
            if (m.Msg == WM_NCHITTEST)
            {
                // Reapplied on every hit test, which Windows sends as the mouse moves over the
                // window.
                SetDwmAttribute();
            }
            if (m.Msg == WM_SYSCOMMAND)
            {
                int mParam = m.WParam.ToInt32();
                // The system uses the low four bits of the command, so the value is masked before
                // comparing. Maximize requests are swallowed, so the form never maximizes this
                // way.
                if ((mParam & 0xFFF0) == SC_MAXIMIZE)
                {

                    return;
                }
                else if (DisableShutdown && mParam == SC_CLOSE)
                {
                    // Close is turned into hiding plus a notification; only the exact, unmasked
                    // SC_CLOSE value matches here.
                    HoverCloseButton = false;
                    this.Hide();
                    SysCommandHandler?.Invoke(mParam);
                    return;
                }
            }
            else if (m.Msg == WM_CLOSE)
            {
                // WM_CLOSE gets the same treatment, so closes that bypass the system menu also
                // hide the form; the handler is passed SC_CLOSE.
                if (DisableShutdown)
                {
                    HoverCloseButton = false;
                    this.Hide();
                    SysCommandHandler?.Invoke(SC_CLOSE);
                    return;
                }
            }
            base.WndProc(ref m);
            if (m.Msg == WM_NCHITTEST)
            {
                // LParam packs screen coordinates; converting them to client space lets them be
                // compared with CaptionHeight and CloseButtonRectangle.
                var p = new Point(m.LParam.ToInt32());
                p = this.PointToClient(p);
                // Inside the caption strip, any point off the close button is reported as caption
                // so that dragging there moves the window. Over the button, the base result is
                // kept so that clicks reach OnClick.
                if (p.Y < CaptionHeight.ScaleWidth())
                {
                    if (ShowCloseButton && CloseButtonRectangle.Contains(p))
                    {
                        if (!HoverCloseButton)
                        {
                            HoverCloseButton = true;
                            this.Invalidate();
                        }
                    }
                    else
                    {
                        if (HoverCloseButton)
                        {
                            HoverCloseButton = false;
                            this.Invalidate();
                        }
                        m.Result = (IntPtr)HTCAPTION;
                        return;
                    }
                }
                // Resize areas are checked only after the caption test. Example: with a client
                // width of 300 and Padding 1, any x of 299 or more is the right edge, and a y at
                // or past the height minus 1 makes it the corner.
                if (CanResize)
                {
                    if (p.X >= this.ClientSize.Width - Padding.Left && p.Y >= this.ClientSize.Height - Padding.Top)
                    {
                        m.Result = (IntPtr)17;
                        return;
                    }
                    else if (p.X >= this.ClientSize.Width - Padding.Left)
                    {
                        m.Result = (IntPtr)11;
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// With DisableShutdown set, closes from the user or from Task Manager are cancelled; other
        /// close reasons still proceed.
        /// </summary>
        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            base.OnFormClosing(e);
            if (DisableShutdown)
            {
                if (e.CloseReason == CloseReason.UserClosing || e.CloseReason == CloseReason.TaskManagerClosing)//鼠标双击标题栏左上角区域
                {
                    e.Cancel = true;
                }
            }
        }



        private const int CS_DROPSHADOW = 0x00020000;
        /// <summary>
        /// Read when the handle is created; it caches the composition state for SetDwmAttribute and
        /// falls back to the drop-shadow class style when composition is off.
        /// </summary>
        protected override CreateParams CreateParams
        {
            get
            {
                m_aeroEnabled = CheckAeroEnabled();

                CreateParams cp = base.CreateParams;
                if (!m_aeroEnabled)
                    cp.ClassStyle |= CS_DROPSHADOW;

                return cp;
            }
        }

        /// <summary>
        /// The DWM library is present only from Windows major version 6, so older systems report
        /// false without calling it. A failed call leaves enabled at 0, which also yields false.
        /// </summary>
        private bool CheckAeroEnabled()
        {
            if (Environment.OSVersion.Version.Major >= 6)
            {
                int enabled = 0;
                DwmIsCompositionEnabled(ref enabled);
                return (enabled == 1) ? true : false;
            }
            return false;
        }
    }
}
