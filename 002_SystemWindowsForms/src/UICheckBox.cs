/*
 * A CheckBox that paints itself. The box is a square whose side is the control height minus twice
 * PaddingOuter. When the box is checked, it is filled with SelectedColor inset by PaddingInner,
 * and the text is drawn to the right of the box.
 */
using System.Windows.Forms;

namespace System.Windows.Forms
{
	using System.Drawing;
	using System.Windows.Forms;

	public class UICheckBox : System.Windows.Forms.CheckBox
	{
		public int PaddingInner { get; set; } = 3;
		public int PaddingOuter { get; set; } = 2;
		public Color BorderColor { get; set; } = Color.White;
		public Color SelectedColor { get; set; } = RootTheme.Theme.SelectedBackColor;
		public UICheckBox()
		{


		}

		protected override void OnPaint(PaintEventArgs pevent)
		{
			var g = pevent.Graphics;
			g.Clear(BackColor); //先清除区域背景

			//设置框绘制坐标
			Rectangle BoderRect = new Rectangle(0, PaddingOuter, this.Height - PaddingOuter * 2,
				this.Height - PaddingOuter * 2);

			//绘制边框颜色
			using (var brush = new System.Drawing.SolidBrush(BorderColor))
			using (var pen = new System.Drawing.Pen(brush, 1))
				g.DrawRectangle(pen, BoderRect);

			//只有选中的时候才绘制选中区域
			if (this.Checked)
			{
				Rectangle rect = new Rectangle(BoderRect.X, BoderRect.Y, BoderRect.Width, BoderRect.Height);
				// Negative inflation shrinks each side, so a 16-pixel box with PaddingInner 3
				// leaves a 10-pixel fill.
				rect.Inflate(-PaddingInner, -PaddingInner);
				using (var brush = new System.Drawing.SolidBrush(SelectedColor))
					g.FillRectangle(brush, rect);
			}

			//设置文本绘制坐标
			BoderRect.Offset(BoderRect.Right + PaddingOuter, 0);

			//这个宽度影响文本右移的问题
			BoderRect.Width = Width - BoderRect.Width - PaddingOuter;

			// The text rectangle starts PaddingOuter past the box's right edge and spans the rest
			// of the control's width.
			using (var brush = new System.Drawing.SolidBrush(ForeColor))
			{
				g.DrawString(this.Text, Font, brush, BoderRect);
			}

		}

	}
}
