using System;

namespace GraphicsEngine
{
	/// <summary>
	/// Where a device's frames go. Dispose releases it once: DisposeInternal, which subclasses extend
	/// with their own resources, runs on the first call only.
	/// </summary>
	public class GraphicsDestination : IDisposable
	{
		public GraphicsDestination(GraphicsDevice dev)
		{
			Device = dev;
		}

		protected GraphicsDevice Device { get; private set; }

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		protected virtual void Dispose(bool disposing)
		{
			if (m_Disposed)
			{
				return;
			}
			m_Disposed = true;
			if (disposing)
			{
				DisposeInternal();
			}
		}

		protected virtual void DisposeInternal()
		{
			Device = null;
		}

		private bool m_Disposed;
	}
}
