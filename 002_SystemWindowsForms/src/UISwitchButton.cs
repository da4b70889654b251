/*
 * A toggle button drawn as a rounded track with a round knob, where clicking flips On and each
 * change repaints. Painting picks the track colour from the on, off or disabled colour, brightened
 * under the mouse. The knob goes to the right when on and to the left when off. OnText or OffText
 * is written on the side opposite the knob.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace System.Windows.Forms
{
	public class UISwitchButton : UIButton
	{
		public int Span { get; set; } = 2;
		public Color OnBackColor { get; set; } = RootTheme.Theme.DefaultBackColor;
		public Color OffBackColor { get; set; } = RootTheme.Theme.SelectedBackColor;
		public Color DisableBackColor { get; set; } = RootTheme.Theme.DisableColor;
		public Color OnCircleColor { get; set; } = Color.White;
		public Color OffCircleColor { get; set; } = Color.White;
		public string OnText { get; set; } = "On";
		public string OffText { get; set; } = "Off";
		public UISwitchButton()
		{
			this.FlatStyle = FlatStyle.Flat;
			this.FlatAppearance.BorderSize = 0;
			this.FlatAppearance.BorderColor = Color.FromArgb(0, 0, 0, 0);
			this.FlatAppearance.CheckedBackColor = Color.FromArgb(0, 0, 0, 0);
			this.FlatAppearance.MouseOverBackColor = Color.FromArgb(0, 0, 0, 0);
			this.FlatAppearance.MouseDownBackColor = Color.FromArgb(0, 0, 0, 0);
			this.Font = new Font("微软雅黑", 12, FontStyle.Bold);
		}

		/// <summary>
		/// OnPaint reads this field directly, while writes go through On so that each change
		/// invalidates the control.
		/// </summary>
		bool on;
		public bool On
		{
			get
			{
				return on;
			}
			set
			{
				on = value;
				this.Invalidate();
			}
		}

		protected override void OnPaint(PaintEventArgs pevent)
		{
			base.OnPaint(pevent);
			Graphics g = pevent.Graphics;
			g.SmoothingMode = SmoothingMode.AntiAlias;
			if (on)
			{
				DrawBackground(this.ClientRectangle, g, this.Height, this.IsEnabled() ? OnBackColor : DisableBackColor);
				DrawCircle(g, OnCircleColor, on);
				// OnText sits Span*2 from the left edge, and its vertical position reuses the
				// centring computed for OffText.
				g.DrawString(OnText, this.Font, Brushes.White, new PointF(Span * 2, UIHelper.CalcTextInCenterPos(OffText, this.Font, this.ClientRectangle).Y + 1));
			}
			else
			{
				DrawBackground(this.ClientRectangle, g, this.Height, this.IsEnabled() ? OffBackColor : DisableBackColor);
				DrawCircle(g, OffCircleColor, on);
				// Off puts the knob at the left, so the text stands at the right.
				g.DrawString(OffText, this.Font, Brushes.White, new PointF(this.Width - Span * 2 - g.MeasureString(OffText, this.Font).Width, UIHelper.CalcTextInCenterPos(OffText, this.Font, this.ClientRectangle).Y + 1));
			}
		}

		private void DrawCircle(Graphics g, Color color, bool on)
		{
			using (var brush = new SolidBrush(color))
			{
				if (on)
				{
					// The knob's diameter is Height minus 2*Span and its top is Span minus Span/2.
					// With Width 60, Height 30 and Span 2, the knob is 26 pixels wide at (30,1),
					// ending 2 pixels short of the 58-pixel track.
					g.FillEllipse(brush, new Rectangle(this.Width - this.Height, Span - Span / 2, this.Height - Span * 2, this.Height - Span * 2));
				}
				else
				{
					g.FillEllipse(brush, new Rectangle(Span, Span - Span / 2, this.Height - Span * 2, this.Height - Span * 2));
				}
			}
		}

		private void DrawBackground(Rectangle rectangle, Graphics g, int radius, Color color)
		{
			if (IsMouseHover)
			{
				// Hover brightening applies to whichever colour was chosen, the disabled one
				// included.
				color = UIHelper.Brighten(color, 1.2f);
			}
			using (var brush = new SolidBrush(color))
			{
				g.SmoothingMode = SmoothingMode.AntiAlias;
				// The track is Width minus Span wide and Height minus Span/2 tall, and the full
				// control height is passed as the radius.
				using (GraphicsPath path = UIHelper.GetBorderGraphicsPath(rectangle.Width - Span, rectangle.Height - Span / 2, radius))
					g.FillPath(brush, path);
			}
		}
		protected override void OnClick(EventArgs e)
		{
			// The On setter already invalidates, and base.OnClick runs after the flip, so Click
			// handlers see the new state.
			On = !On;
			this.Invalidate();
			base.OnClick(e);
		}
	}
}
