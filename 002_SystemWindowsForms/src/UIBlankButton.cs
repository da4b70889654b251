/*
 * A flat UIButton with zero border width and a fully transparent border colour. It draws no focus
 * rectangle but still shows keyboard cues.
 */
using System.Windows.Forms;
using System.Drawing;

namespace System.Windows.Forms
{
    /// <summary>
    /// 无边框按钮
    /// </summary>
    public class UIBlankButton : UIButton
    {
        #region Constructor

        public UIBlankButton()
        {
            FlatStyle = FlatStyle.Flat;
            FlatAppearance.BorderSize = 0;
            FlatAppearance.BorderColor = Color.FromArgb(0, 0, 0, 0);
        }

        #endregion

        protected override bool ShowFocusCues => false;
        protected override bool ShowKeyboardCues => true;
    }
}
