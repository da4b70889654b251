namespace GraphicsEngine
{
	/// <summary>
	/// The text properties shared by the text objects.
	/// </summary>
	public abstract class TextObjectBase : GraphicsObject
	{
		public string Text
		{
			get => m_Text;
			set => SetProperty(ref m_Text, value);
		}

		public string FontFamily
		{
			get => m_FontFamily;
			set => SetProperty(ref m_FontFamily, value);
		}

		public GraphicsFontStyle FontStyle
		{
			get => m_FontStyle;
			set => SetProperty(ref m_FontStyle, value);
		}

		/// <summary>
		/// The weight as a number, 400 normal and 700 bold.
		/// </summary>
		public int FontWeight
		{
			get => m_FontWeight;
			set => SetProperty(ref m_FontWeight, value);
		}

		public float FontSize
		{
			get => m_FontSize;
			set => SetProperty(ref m_FontSize, value);
		}

		public GraphicsSolidColorBrush Fill
		{
			get => m_Fill;
			set => SetProperty(ref m_Fill, value);
		}

		private string m_Text;
		private string m_FontFamily = "Arial";
		private GraphicsFontStyle m_FontStyle;
		private int m_FontWeight = 400;
		private float m_FontSize = 12f;
		private GraphicsSolidColorBrush m_Fill = new GraphicsSolidColorBrush(new ColorF(0f, 0f, 0f, 1f));
	}

	public enum GraphicsFontStyle
	{
		Normal,
		Oblique,
		Italic
	}

	/// <summary>
	/// A colour with red, green, blue and alpha from 0 to 1.
	/// </summary>
	public struct ColorF
	{
		public ColorF(float r, float g, float b, float a)
		{
			R = r;
			G = g;
			B = b;
			A = a;
		}

		public float R { get; }

		public float G { get; }

		public float B { get; }

		public float A { get; }
	}

	/// <summary>
	/// A fill of one colour.
	/// </summary>
	public class GraphicsSolidColorBrush
	{
		public GraphicsSolidColorBrush(ColorF color)
		{
			Color = color;
		}

		public ColorF Color { get; }
	}
}
