using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace GraphicsEngine
{
	/// <summary>
	/// Where and how an object is placed: position, scale and rotation. Its setters report each new
	/// value through PropertyChanged by the property's name. Object is the object it places, set by
	/// a watcher that needs the way back from a transform event (the designer's timeline).
	/// </summary>
	public class GraphicsTransform
	{
		public event EventHandler<GraphicsPropertyEventArgs> PropertyChanged;

		public GraphicsObject Object { get; set; }

		public float X
		{
			get => m_X;
			set => SetProperty(ref m_X, value);
		}

		public float Y
		{
			get => m_Y;
			set => SetProperty(ref m_Y, value);
		}

		public float ScaleX
		{
			get => m_ScaleX;
			set => SetProperty(ref m_ScaleX, value);
		}

		public float ScaleY
		{
			get => m_ScaleY;
			set => SetProperty(ref m_ScaleY, value);
		}

		/// <summary>
		/// In degrees, clockwise.
		/// </summary>
		public float Rotation
		{
			get => m_Rotation;
			set => SetProperty(ref m_Rotation, value);
		}

		private void SetProperty(ref float field, float value, [CallerMemberName] string name = null)
		{
			if (field == value)
			{
				return;
			}
			field = value;
			PropertyChanged?.Invoke(this, new GraphicsPropertyEventArgs(new GraphicsProperty(name, value)));
		}

		private float m_X;
		private float m_Y;
		private float m_ScaleX = 1f;
		private float m_ScaleY = 1f;
		private float m_Rotation;
	}
}
