namespace GraphicsEngine
{
	/// <summary>
	/// An image; it starts with an empty bitmap source so its Source can be applied at once.
	/// </summary>
	public class ImageObject : GraphicsObject
	{
		public GraphicsBitmap Bitmap
		{
			get => m_Bitmap;
			set => SetProperty(ref m_Bitmap, value);
		}

		public GraphicsBitmapSizeMode SizeMode
		{
			get => m_SizeMode;
			set => SetProperty(ref m_SizeMode, value);
		}

		private GraphicsBitmap m_Bitmap = new GraphicsBitmapSource();
		private GraphicsBitmapSizeMode m_SizeMode;
	}

	public abstract class GraphicsBitmap
	{
	}

	/// <summary>
	/// A bitmap loaded from a file or address.
	/// </summary>
	public class GraphicsBitmapSource : GraphicsBitmap
	{
		public string Source { get; set; }
	}

	public enum GraphicsBitmapSizeMode
	{
		Normal,
		Stretch,
		CenteredBitmap
	}
}
