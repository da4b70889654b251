using System;

namespace GraphicsEngine
{
	/// <summary>
	/// A rendering device; its one drawing context is made with it and handed to every destination
	/// drawn on it.
	/// </summary>
	public class GraphicsDevice
	{
		public GraphicsDevice()
		{
			m_Context = new GraphicsContext();
		}

		public GraphicsContext GetContext()
		{
			return m_Context;
		}

		private readonly GraphicsContext m_Context;
	}

	/// <summary>
	/// The drawing context of one device.
	/// </summary>
	public class GraphicsContext
	{
	}

	/// <summary>
	/// A texture a destination draws into; the texture itself belongs to the native half.
	/// </summary>
	public class GraphicsSurface : IDisposable
	{
		public void Dispose()
		{
		}
	}
}
