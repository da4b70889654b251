using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace GraphicsEngine
{
	/// <summary>
	/// An object the renderer draws. Its property setters report each new value through
	/// PropertyChanged, which the designer's timeline watches.
	/// </summary>
	public class GraphicsObject : IDisposable
	{
		public event EventHandler<GraphicsPropertyEventArgs> PropertyChanged;

		public string Name
		{
			get => m_Name;
			set => SetProperty(ref m_Name, value);
		}

		public GraphicsTransform Transform { get; } = new GraphicsTransform();

		public bool IsDisposed { get; private set; }

		public void Dispose()
		{
			IsDisposed = true;
		}

		/// <summary>
		/// Stores the value and raises PropertyChanged with the property's name, only when the value
		/// differs from the stored one.
		/// </summary>
		protected void SetProperty<T>(ref T field, T value, [CallerMemberName] string name = null)
		{
			if (EqualityComparer<T>.Default.Equals(field, value))
			{
				return;
			}
			field = value;
			PropertyChanged?.Invoke(this, new GraphicsPropertyEventArgs(new GraphicsProperty(name, value)));
		}

		private string m_Name;
	}

	/// <summary>
	/// A property by name with its value.
	/// </summary>
	public class GraphicsProperty
	{
		public GraphicsProperty(string name, object value)
		{
			Name = name;
			Value = value;
		}

		public string Name { get; }

		public object Value { get; }
	}

	public class GraphicsPropertyEventArgs : EventArgs
	{
		public GraphicsPropertyEventArgs(GraphicsProperty property)
		{
			Property = property;
		}

		public GraphicsProperty Property { get; }
	}
}
