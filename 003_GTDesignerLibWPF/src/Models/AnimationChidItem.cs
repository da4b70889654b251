using GraphicsEngine;

namespace GTDesigner.Lib.WPF.Models
{
    /// <summary>
    /// One key frame in a row of the timeline.
    /// </summary>
    public class AnimationChidItem
    {
        public AnimationChidItem(GraphicsAnimation animation)
        {
            Animation = animation;
        }

        public GraphicsAnimation Animation { get; }
    }
}
