using System.Collections.ObjectModel;

namespace GraphicsEngine
{
	/// <summary>
	/// One key frame of an animated property: the property's dotted path from its object (such as
	/// "Transform.X"), the time and the value there.
	/// </summary>
	public class GraphicsAnimation
	{
		public GraphicsAnimation(string property, object value)
		{
			Property = property;
			Value = value;
		}

		public string Property { get; }

		public object Value { get; }

		public float Time { get; set; }
	}

	/// <summary>
	/// The properties of an animation, of which key frames (GraphicsAnimation) are one kind.
	/// </summary>
	public class GraphicsPropertiesList : Collection<object>
	{
	}
}
