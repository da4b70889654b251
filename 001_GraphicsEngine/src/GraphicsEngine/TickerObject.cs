namespace GraphicsEngine
{
	/// <summary>
	/// A text that scrolls.
	/// </summary>
	public class TickerObject : TextObjectBase
	{
		public float Speed
		{
			get => m_Speed;
			set => SetProperty(ref m_Speed, value);
		}

		public GraphicsTickerDirection Direction
		{
			get => m_Direction;
			set => SetProperty(ref m_Direction, value);
		}

		public GraphicsTickerType Type
		{
			get => m_Type;
			set => SetProperty(ref m_Type, value);
		}

		private float m_Speed;
		private GraphicsTickerDirection m_Direction;
		private GraphicsTickerType m_Type;
	}

	/// <summary>
	/// The renderer passes the direction and the type as integers; the module names no value.
	/// </summary>
	public enum GraphicsTickerDirection
	{
	}

	public enum GraphicsTickerType
	{
	}
}
