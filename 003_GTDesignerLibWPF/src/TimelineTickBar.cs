/*
 * Draws a horizontal timeline ruler that scrolls with an attached ScrollViewer. Each frame takes
 * 10 px after a 12 px left margin. Value is the marked frame. The ruler is drawn only between
 * Loaded, which takes the ScrollViewer from the ScrollViewer property and subscribes to its
 * scrolling, and Unloaded, which drops it. Changing Value scrolls the viewer to keep the mark
 * visible and redraws. A left click or drag in the top 25 px strip sets Value.
 * SetValueFromMousePoint sets it from points below that strip.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Windows.Input;
using GTDesigner.Lib.WPF.Helpers;

namespace GTDesigner.Lib.WPF
{
	/// <summary>
	/// 类说明：自定义TickBar
	/// </summary>
	public class TimelineTickBar : TickBar
	{
		#region 依赖属性
		/// <summary>
		/// 设置进度值
		/// </summary>
		public static readonly DependencyProperty ValueProperty = DependencyProperty.Register("Value", typeof(double), typeof(TimelineTickBar), new FrameworkPropertyMetadata(0.0, new PropertyChangedCallback((ss, dd) =>
		{
			// The cast result is dereferenced directly, since this callback is only registered on
			// TimelineTickBar.
			var bar = ss as TimelineTickBar;
			bar!.OnValueChanged((double)dd.NewValue);
		})));

		/// <summary>
		/// 设置最大值
		/// </summary>
		public static readonly DependencyProperty MaxValueProperty = DependencyProperty.Register("MaxValue", typeof(int), typeof(TimelineTickBar), new FrameworkPropertyMetadata(6000, FrameworkPropertyMetadataOptions.AffectsRender, new PropertyChangedCallback((dd, ee) =>
		{
			// Mirrors the new frame count into the base Maximum and sets ScrollableWidth to 10 px
			// per frame: a MaxValue of 6000 gives 60000 px.
			var bar = dd as TimelineTickBar;
			var value = (int)ee.NewValue;
			bar!.Maximum = value;
			bar.ScrollableWidth = value * 10.0;
		})));

		/// <summary>
		/// 设置ScrollViewer依附
		/// </summary>
		public static readonly DependencyProperty ScrollViewerProperty = DependencyProperty.Register("ScrollViewer", typeof(ScrollViewer), typeof(TimelineTickBar), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.None));

		/// <summary>
		/// 可滚动宽度
		/// </summary>
		public static readonly DependencyProperty ScrollableWidthProperty = DependencyProperty.Register("ScrollableWidth", typeof(double), typeof(TimelineTickBar), new FrameworkPropertyMetadata(0.0, FrameworkPropertyMetadataOptions.None));
		#endregion

		#region 属性
		/// <summary>
		/// 设置进度值
		/// </summary>
		public double Value
		{
			// The clamps in this setter and the MaxValue setter run only through these CLR
			// wrappers. A binding or a direct SetValue on the property stores the value unclamped.
			get => (double)GetValue(ValueProperty);
			// 【为了推送帧的时候，不能选中最后一帧，随便计算的】
			set => SetValue(ValueProperty, Math.Min(this.MaxValue - 1.0, value));
		}

		/// <summary>
		/// 设置最大值
		/// </summary>
		public int MaxValue
		{
			get => (int)GetValue(MaxValueProperty);
			// 【为了好拉进度条，最好大于 100】
			set => SetValue(MaxValueProperty, Math.Max(100, value));
		}

		/// <summary>
		/// 设置ScrollViewer依附
		/// </summary>
		public ScrollViewer ScrollViewer
		{
			get => (ScrollViewer)GetValue(ScrollViewerProperty);
			set => SetValue(ScrollViewerProperty, value);
		}

		/// <summary>
		/// 可滚动宽度
		/// </summary>
		public double ScrollableWidth
		{
			get => (double)GetValue(ScrollableWidthProperty);
			private set => SetValue(ScrollableWidthProperty, value);
		}
		#endregion

		#region 私有变量
		/// <summary>
		/// Local copy of the ScrollViewer property, set on Loaded and cleared on Unloaded. Null
		/// means not loaded, and most methods then do nothing.
		/// </summary>
		private ScrollViewer? m_ScrollViewer;
		/// <summary>
		/// True from a left press in the top strip until the left button is released; OnMouseMove
		/// updates Value only while it is set.
		/// </summary>
		private bool m_IsCanDrag = false;
		/// <summary>
		/// Cleared briefly during a click so that OnValueChanged redraws without auto-scrolling.
		/// </summary>
		private bool m_IsCanScrollable = true;
		/// <summary>
		/// Fixed typeface and culture used to format every ruler label.
		/// </summary>
		private Typeface m_Typeface = new Typeface("Verdana");
		private CultureInfo m_CultureInfo = CultureInfo.GetCultureInfo("en-us");
		#endregion

		/// <summary>
		/// 类说明：构造函数
		/// </summary>
		public TimelineTickBar()
		{
			// Aliased edges keep the 1 px ticks sharp, and clipping hides ticks whose x falls
			// outside the control.
			RenderOptions.SetEdgeMode(this, EdgeMode.Aliased);
			this.ClipToBounds = true;
			this.Loaded += CustomTickBar_Loaded;
		}

		/// <summary>
		/// 设置值
		/// </summary>
		/// <param name="point"></param>
		public void SetValueFromMousePoint(Point point)
		{
			// Points inside the top 25 px strip are left to the mouse handlers, which accept only
			// that strip.
			if (this.m_ScrollViewer == null || point.Y <= 25)
				return;
			Value = LibHelper.PointX2Value(this.m_ScrollViewer.HorizontalOffset + point.X);
		}

		#region 事件
		/// <summary>
		/// 类说明：加载事件
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void CustomTickBar_Loaded(object sender, RoutedEventArgs e)
		{
			// Unsubscribing before subscribing keeps a single handler if the control is loaded
			// again.
			this.Loaded -= CustomTickBar_Loaded;
			this.Unloaded -= TimelineTickBar_Unloaded;
			this.Unloaded += TimelineTickBar_Unloaded;

			this.m_ScrollViewer = this.ScrollViewer;
			this.m_ScrollViewer!.ScrollChanged -= M_ScrollViewer_ScrollChanged;
			this.m_ScrollViewer.ScrollChanged += M_ScrollViewer_ScrollChanged;

			// The MaxValue callback fires only on change, so the default 6000 never reaches
			// Maximum or ScrollableWidth without these lines.
			this.Maximum = this.MaxValue;
			this.ScrollableWidth = this.Maximum * 10.0;
		}

		/// <summary>
		/// 类说明：卸载事件
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void TimelineTickBar_Unloaded(object sender, RoutedEventArgs e)
		{
			// Re-arms Loaded so that putting the control back in a tree reattaches the
			// ScrollViewer.
			this.Unloaded -= TimelineTickBar_Unloaded;
			this.Loaded -= CustomTickBar_Loaded;
			this.Loaded += CustomTickBar_Loaded;

			if (this.m_ScrollViewer != null)
				this.m_ScrollViewer.ScrollChanged -= M_ScrollViewer_ScrollChanged;

			this.m_ScrollViewer = null;
		}

		/// <summary>
		/// 类说明：属性改变
		/// </summary>
		/// <param name="value"></param>
		private void OnValueChanged(double value)
		{
			if (this.m_ScrollViewer == null)
				return;

			// 【作用：不要在 Thumb 拖拽的时候，自动滚动】
			if (this.m_IsCanScrollable)
			{
				var cx = this.m_ScrollViewer.HorizontalOffset;
				// r is the mark's content x (12 + 10·value) plus 16 px. For value 50, r = 528.
				var r = value * 10 + 12.0 + 16;

				// 提前出发视图范围
				if (r - cx <= 26)
				{
					// The mark is near or past the left edge. With r = 528 and offset 510, r − cx
					// = 18 ≤ 26, so the view scrolls to 492 and the mark appears at x = 20.
					this.m_ScrollViewer.ScrollToHorizontalOffset(r - 36);
				}
				// 滚动视图，确保所选位置在可见范围
				else if (cx + this.m_ScrollViewer.ViewportWidth <= r)
				{
					// The mark is past the right edge. With offset 100 and viewport 400, 500 ≤
					// 528, so the view scrolls to 128 and the mark appears at x = 384.
					this.m_ScrollViewer.ScrollToHorizontalOffset(r - this.m_ScrollViewer.ViewportWidth);
				}

				this.InvalidateVisual();
			}
			else
				this.InvalidateVisual();
		}

		/// <summary>
		/// 类说明：滚动改变
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void M_ScrollViewer_ScrollChanged(object sender, ScrollChangedEventArgs e)
		{
			this.InvalidateVisual();
		}
		#endregion

		#region 重写事件
		protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
		{
			base.OnMouseLeftButtonDown(e);

			if (this.m_ScrollViewer == null)
				return;
			if (e.LeftButton == MouseButtonState.Pressed)
			{
				var currentPoint = e.GetPosition(this);
				// Presses below the strip are ignored here. Owners can route them to
				// SetValueFromMousePoint.
				if (currentPoint.Y > 25)
					return;
				this.m_IsCanScrollable = false;
				Value = LibHelper.PointX2Value(this.m_ScrollViewer.HorizontalOffset + currentPoint.X);
				this.m_IsCanScrollable = true;

				this.m_IsCanDrag = true;
				Cursor = Cursors.Hand;
				// Capture keeps move and up events coming while dragging outside the control.
				// Auto-scroll stays on during the drag, so the view follows the mark past either
				// edge.
				CaptureMouse();
			}
		}

		protected override void OnMouseMove(MouseEventArgs e)
		{
			base.OnMouseMove(e);
			if (this.m_IsCanDrag)
			{
				var currentPoint = e.GetPosition(this);
				// Minimum is the lower bound here; the Value setter supplies the upper bound of
				// MaxValue − 1.
				Value = Math.Max(LibHelper.PointX2Value(this.m_ScrollViewer!.HorizontalOffset + currentPoint.X), this.Minimum);
			}
		}

		protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
		{
			base.OnMouseLeftButtonUp(e);

			// Runs on every left release, so any drag always ends here.
			ReleaseMouseCapture();
			Cursor = Cursors.Arrow;
			this.m_IsCanDrag = false;
		}

		/// <summary>
		/// 类说明：渲染
		/// </summary>
		/// <param name="dc"></param>
		protected override void OnRender(DrawingContext dc)
		{
			if (this.m_ScrollViewer == null)
				return;

			///---【当前时间标记】
			int markTime = (int)Value;

			// The horizontal offset is truncated to whole pixels, so tick x values stay integral.
			int firstShowTime = (int)this.m_ScrollViewer.HorizontalOffset;

			Size renderSize = new Size(this.ActualWidth, this.ActualHeight);
			if (renderSize.Width <= 0 || renderSize.Height <= 0) return;

			///---【透明垫底】
			dc.DrawRectangle(Brushes.Transparent, null, new Rect(0, 0, renderSize.Width, 25));

			///---【计算最大帧数】
			double firstFrame = Math.Max((firstShowTime - 12) / 10, this.Minimum);
			// Integer division picks the first frame at or just left of the view: offset 250 gives
			// (250 − 12) / 10 = 23. A 400 px width then ends at min(63, Maximum).
			double lastFrame = Math.Min(firstFrame + (int)(renderSize.Width / 10), this.Maximum);
			// With a TickFrequency of 1 this is 41 frames. iMax adds one more frame so the right
			// edge is covered.
			int count = (int)((lastFrame - firstFrame) / this.TickFrequency) + 1;

			double height = renderSize.Height;
			Pen tickPen = new Pen(this.Fill, 1);
			int x = -1;
			int verticalOffSet = -1;
			int markX = -1;
			Point from = new Point(0, 20);
			Point to = new Point(0, 25);
			int iMax = (int)firstFrame + count + 1;
			// Near the end, the loop is capped at MaxValue - 1, which is also Value's upper bound.
			if (iMax >= this.MaxValue)
			{
				iMax = this.MaxValue - 1;
			}

			for (int i = (int)firstFrame; i <= iMax; i++)
			{
				// Frame 23 at offset 250 lands at x = −8 and is clipped.
				x = 12 + 10 * i - firstShowTime;
				verticalOffSet = 2;
				if (markTime == i)
					markX = x;
				//--------------每帧大刻度
				if (i % 10 == 0)
				{
					// Every tenth frame gets a labelled tall tick, and its label counts one second
					// per 10 frames.
					int tickNum = i / 10;
					DrawBigItem(dc, tickPen, ref tickNum, ref height, ref x, ref verticalOffSet);
				}
				else //-----------------每一帧小刻度
				{
					from.X = x;
					to.X = x;
					dc.DrawLine(tickPen, from, to);
				}
			}

			///---【当前帧三角形标记】
			if (markX > -1)
			{
				// The mark is drawn only when its frame was in the loop and its x is above −1. A
				// mark scrolled partly off the left side is not drawn.
				tickPen = new Pen(Brushes.Orange, 1);
				from.X = markX;
				from.Y = 15;
				to.X = from.X;
				to.Y = height;
				dc.DrawLine(tickPen, from, to);
				// A downward triangle, 12 px wide and 6 px tall, with its top edge at y = 15,
				// centred on the mark line.
				StreamGeometry streamGeometry = new StreamGeometry();
				using (StreamGeometryContext context = streamGeometry.Open())
				{
					context.BeginFigure(new Point(from.X - 6, from.Y), true, false);
					context.LineTo(new Point(from.X + 6, from.Y), true, false);
					context.LineTo(new Point(from.X, from.Y + 6), true, true);
					dc.DrawGeometry(Brushes.Orange, null, streamGeometry);
				}
			}
		}

		/// <summary>
		///  绘画大属性
		/// </summary>
		/// <param name="dc"></param>
		/// <param name="linePen"></param>
		/// <param name="i"></param>
		/// <param name="height"></param>
		/// <param name="x"></param>
		/// <param name="y"></param>
		private void DrawBigItem(DrawingContext dc, Pen linePen, ref int i, ref double height, ref int x, ref int y)
		{
			string buff = "";

			FormattedText text = null!;

			#region 大一点，文本信息
			// The format grows with the tick's second count. For example, 3700 gives 01:01:40, 700
			// gives 11:40, and 75 gives 1:15.
			if (i >= 3600)
			{
				buff = TimeSpan.FromSeconds(this.Minimum + i).ToString(@"hh\:mm\:ss");
				text = new FormattedText(buff, m_CultureInfo, FlowDirection.LeftToRight, m_Typeface, 11, this.Fill);
			}
			else if (i >= 600)
			{
				buff = TimeSpan.FromSeconds(this.Minimum + i).ToString(@"mm\:ss");
				text = new FormattedText(buff, m_CultureInfo, FlowDirection.LeftToRight, m_Typeface, 11, this.Fill);
			}
			else if (i > 60)
			{
				buff = TimeSpan.FromSeconds(this.Minimum + i).ToString(@"m\:ss");
				text = new FormattedText(buff, m_CultureInfo, FlowDirection.LeftToRight, m_Typeface, 11, this.Fill);
			}
			#endregion
			else
			{
				// Counts up to 60, including 60, stay in plain seconds, such as "60s". This branch
				// also scales by TickFrequency, which the other branches do not.
				buff = Convert.ToString(Convert.ToInt32(this.Minimum + this.TickFrequency * i)) + "s";
				text = new FormattedText(buff, m_CultureInfo, FlowDirection.LeftToRight, m_Typeface, 11, this.Fill);
			}
			// The label is centred on x at the top offset passed in (2 from OnRender), and the
			// tick runs from y = 15 to the full height.
			dc.DrawText(text, new Point(x - text.Width / 2.0, y));
			dc.DrawLine(linePen, new Point(x, 15), new Point(x, this.ActualHeight));
		}
		#endregion
	}
}
