using System;

using GraphicsEngine;

namespace GTDesigner.Lib.WPF
{
    /// <summary>
    /// The key-frame animation of one object: the values its animated properties start from
    /// (InitProperties) and its key frames (Children).
    /// </summary>
    public class KeyFrameTransition : IDisposable
    {
        public KeyFrameTransition(GraphicsObject currentObject)
        {
            CurrentObject = currentObject;
        }

        public GraphicsObject CurrentObject { get; }

        public GraphicsPropertiesList InitProperties { get; } = new GraphicsPropertiesList();

        public GraphicsPropertiesList Children { get; } = new GraphicsPropertiesList();

        public bool IsDisposed { get; private set; }

        public void Dispose()
        {
            IsDisposed = true;
        }

        /// <summary>
        /// A key frame of the property at the dotted path (such as "Transform.X") with the object's
        /// current value there; the value is null where the path leads nowhere.
        /// </summary>
        public GraphicsAnimation CreateAnimationProperty(string property)
        {
            object value = CurrentObject;
            foreach (string name in property.Split('.'))
            {
                value = value?.GetType().GetProperty(name)?.GetValue(value);
            }

            return new GraphicsAnimation(property, value);
        }
    }
}
