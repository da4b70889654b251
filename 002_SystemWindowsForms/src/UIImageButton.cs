using System.Windows.Forms;
using System.Drawing;
using System;

namespace System.Windows.Forms
{
    /// <summary>
    /// 图片按钮
    /// </summary>
    public class UIImageButton : UIButton
    {
        #region Properties

        /// <summary>
        /// 当鼠标无击时显示的图片
        /// </summary>
        public Image NormalImage { get; set; }

        /// <summary>
        /// 当鼠标悬浮时显示的图片
        /// </summary>
        public Image HoverImage { get; set; }

        #endregion

        #region Constructor

        /// <summary>
        /// NormalImage and HoverImage are still null during construction, so this first update only
        /// clears BackgroundImage; the images show after the next mouse enter or leave.
        /// </summary>
        public UIImageButton()
        {
            BackgroundImageLayout = ImageLayout.Center;
            FlatStyle = FlatStyle.Flat;
            FlatAppearance.BorderSize = 0;
            UpdateBackgroundImage();
        }

        #endregion

        #region Private

        private void UpdateBackgroundImage()
        {
            // Falls back to NormalImage when hovering and no HoverImage is set.
            if (IsMouseHover && HoverImage != null)
                BackgroundImage = HoverImage;
            else
                BackgroundImage = NormalImage;
        }

        #endregion

        #region override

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
