/*
 * A borderless flat UIButton that flips between an on image and an off image on each click. The
 * image depends on Enabled, UseNullWhenDisable, DisableImage and On. It is re-evaluated when any
 * image is set, when On changes, and on mouse enter or leave. StateChanged reports each real
 * change of On.
 */
using System.Windows.Forms;
using System.Drawing;
using System;

namespace System.Windows.Forms
{
    /// <summary>
    /// 有开/关2种背景图的按钮
    /// </summary>
    public class UIImageStateButton : UIButton
    {
        #region Properties

        private Image onImage;
        public Image OnImage
        {
            get
            {
                return onImage;
            }
            set
            {
                onImage = value;
                UpdateBackgroundImage();
            }
        }

        private Image offImage;
        public Image OffImage
        {
            get
            {
                return offImage;
            }
            set
            {
                offImage = value;
                UpdateBackgroundImage();
            }
        }

        private Image disableImage;
        public Image DisableImage
        {
            get
            {
                return disableImage;
            }
            set
            {
                disableImage = value;
                UpdateBackgroundImage();
            }
        }

        /// <summary>
        /// 禁用时将按钮图片设为空
        /// </summary>
        public bool UseNullWhenDisable { get; set; }

        private bool on;
        /// <summary>
        /// 是否处于开启状态
        /// </summary>
        public bool On
        {
            get
            {
                return on;
            }
            set
            {
                // Assigning the current value changes nothing and raises no event. Only a real
                // change updates the image and raises StateChanged.
                var eq = on == value;
                on = value;
                if (!eq)
                {
                    UpdateBackgroundImage();
                    StateChanged?.Invoke(this, new StateEventArgs { State = on });
                }
            }
        }

        public event EventHandler<StateEventArgs> StateChanged;

        #endregion

        #region Constructor

        public UIImageStateButton()
        {
            BackgroundImageLayout = ImageLayout.Center;
            FlatStyle = FlatStyle.Flat;
            FlatAppearance.BorderSize = 0;
        }

        #endregion

        #region Private

        private void UpdateBackgroundImage()
        {
            // A disabled button shows no image if UseNullWhenDisable is set, otherwise
            // DisableImage when there is one. With neither, it falls through to the on/off image
            // like an enabled button.
            if (!Enabled)
            {
                if (UseNullWhenDisable)
                {
                    BackgroundImage = null;
                    return;
                }
                if (DisableImage != null)
                {
                    BackgroundImage = DisableImage;
                    return;
                }
            }
            if (On)
                BackgroundImage = OnImage;
            else
                BackgroundImage = OffImage;
        }

        #endregion

        #region override

        protected override void OnClick(EventArgs e)
        {
            // The state flips before the base call, so Click handlers already see the new On
            // value. For example, clicking an off button raises StateChanged with State true, then
            // Click.
            On = !On;
            base.OnClick(e);
        }

        protected override void OnMouseEnter(EventArgs e)
        {
            base.OnMouseEnter(e);
            UpdateBackgroundImage();
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);
            UpdateBackgroundImage();
        }

        #endregion
    }
}
