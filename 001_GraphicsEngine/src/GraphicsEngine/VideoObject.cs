namespace GraphicsEngine
{
	public class VideoObject : GraphicsObject
	{
		public int RepeatBehavior
		{
			get => m_RepeatBehavior;
			set => SetProperty(ref m_RepeatBehavior, value);
		}

		public bool IsMuted
		{
			get => m_IsMuted;
			set => SetProperty(ref m_IsMuted, value);
		}

		public int Volume
		{
			get => m_Volume;
			set => SetProperty(ref m_Volume, value);
		}

		private int m_RepeatBehavior;
		private bool m_IsMuted;
		private int m_Volume;
	}
}
