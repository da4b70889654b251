/*
 * Render destination tied to a shared texture handle supplied by the caller. It holds the device's
 * context, an optional native frame-rendered callback and a volatile editor flag, and it disposes
 * its shared surface before the base class.
 */
using System;

namespace GraphicsEngine
{
	class D3D9SharedDestination : GraphicsDestination
	{
		public unsafe D3D9SharedDestination(GraphicsDevice dev, IntPtr sharedHandle) : base(dev)
		{
			m_callback = null;
			m_TextureHandle = sharedHandle;
			m_Editor = false;
			bool succeeded = false;
			
			// If GetContext throws, succeeded stays false, so the finally block disposes the base
			// before the exception propagates.
			try
			{
				m_Context = dev.GetContext();
				succeeded = true;
			}
			finally
			{
				if (!succeeded)
				{
					base.Dispose(true);
				}
			}
		}
		
		public unsafe void SetCallback(IFrameRenderedCallback* callback)
		{
			m_callback = callback;
		}

		public void SetEditor(bool editor)
		{
			m_Editor = editor;
		}
		
		protected override void DisposeInternal()
		{
			if (m_SharedTexture != null)
			{
				m_SharedTexture.Dispose();
				m_SharedTexture = null;
			}
			
			base.DisposeInternal();
		}

		private unsafe IFrameRenderedCallback* m_callback;
		private IntPtr m_TextureHandle;
		private GraphicsContext m_Context;
		private GraphicsSurface m_SharedTexture;
		private volatile bool m_Editor;
	}
}
