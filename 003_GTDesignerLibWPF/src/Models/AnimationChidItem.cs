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

        /// <summary>
        /// Where the tick bar draws this key frame, in pixels from the left of the timeline's
        /// content: frame 10 × Time, after a 12 px left margin at 10 px per frame
        /// (LibHelper.PointX2Value is the inverse).
        /// </summary>
        public double X => 12 + 10 * (10 * Animation.Time);
    }
}
