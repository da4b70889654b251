/*
 * A borderless flat UIButton that shows NormalImage as its centred background image and switches
 * to HoverImage while IsMouseHover is set. Setting either image, and every mouse enter or leave,
 * re-evaluates which image to show.
 */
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

        private Image normalImage;

        private Image hoverImage;

        /// <summary>
        /// 当鼠标无击时显示的图片
        /// </summary>
        public Image NormalImage { get => normalImage; set { normalImage = value; UpdateBackgroundImage(); } }

        /// <summary>
        /// 当鼠标悬浮时显示的图片
        /// </summary>
        public Image HoverImage { get => hoverImage; set { hoverImage = value; UpdateBackgroundImage(); } }

        #endregion

        #region Constructor

        /// <summary>
        /// NormalImage and HoverImage are still null during construction, so this first update only
        /// clears BackgroundImage; setting either image updates it again.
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
            // A missing hover image falls back to NormalImage, so hovering over a button with only
            // a normal image changes nothing.
            if (IsMouseHover && HoverImage != null)
                BackgroundImage = HoverImage;
            else
                BackgroundImage = NormalImage;
        }

        #endregion

        #region override

        protected override void OnMouseEnter(EventArgs e)
        {
            // The base handler runs first, so the update reads IsMouseHover after UIButton has
            // processed the event.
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
