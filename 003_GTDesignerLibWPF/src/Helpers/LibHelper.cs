using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

using GraphicsEngine;

using GTDesigner.Lib.WPF.Models;

namespace GTDesigner.Lib.WPF.Helpers
{
    public static class LibHelper
    {
        /// <summary>
        /// The properties the timeline animates, by the names their change events carry: those of an
        /// object's transform.
        /// </summary>
        public static readonly string[] ValidPropertyNames = { "X", "Y", "ScaleX", "ScaleY", "Rotation" };

        static readonly Dictionary<string, string> s_PropertyShowNames = new Dictionary<string, string>
        {
            { "X", "水平位置" },
            { "Y", "垂直位置" },
            { "ScaleX", "水平缩放" },
            { "ScaleY", "垂直缩放" },
            { "Rotation", "旋转角度" },
        };

        /// <summary>
        /// The height of a row of the property list in pixels, without the 1 px between rows.
        /// </summary>
        public const double UIPropertyItemHeight = 24;

        public static bool IsValidPropertyName(string name)
        {
            return ValidPropertyNames.Contains(name);
        }

        /// <summary>
        /// The dotted path of a valid property from its object, such as "Transform.X" for "X".
        /// </summary>
        public static string GetPropertyName(string name)
        {
            return "Transform." + name;
        }

        /// <summary>
        /// The name a row shows; a property without one shows its own name.
        /// </summary>
        public static string GetPropertyShowName(string name)
        {
            return s_PropertyShowNames.TryGetValue(name, out string showName) ? showName : name;
        }

        /// <summary>
        /// Gives an object that has no key frames yet an empty row for each valid property, so the
        /// first key frame of any of them has a row to show in.
        /// </summary>
        public static void Init(IList<PropertyAnimationItem> items, KeyFrameTransition transition)
        {
            GraphicsObject currentObject = transition.CurrentObject;
            foreach (string name in ValidPropertyNames)
            {
                items.Add(new PropertyAnimationItem
                {
                    Object = currentObject,
                    ObjectName = currentObject?.Name,
                    PropertyName = name,
                    PropertyShowName = GetPropertyShowName(name),
                    Animations = new ObservableCollection<AnimationChidItem>(),
                });
            }
        }

        /// <summary>
        /// Records the property's current value as its key frame at that time, in the transition and
        /// in the rows of that property; a key frame of the property already at that time is replaced.
        /// </summary>
        public static void AddKeyFrames(IEnumerable<PropertyAnimationItem> items, KeyFrameTransition transition, float time, string name)
        {
            GraphicsAnimation keyFrame = transition.CreateAnimationProperty(GetPropertyName(name));
            keyFrame.Time = time;

            GraphicsAnimation replaced = transition.Children.OfType<GraphicsAnimation>().FirstOrDefault(f => f.Property == keyFrame.Property && f.Time == time);
            if (replaced != null)
            {
                transition.Children.Remove(replaced);
            }

            transition.Children.Add(keyFrame);

            foreach (PropertyAnimationItem item in items.Where(w => w.PropertyName == name))
            {
                AnimationChidItem replacedItem = item.Animations.FirstOrDefault(f => replaced != null && f.Animation == replaced);
                if (replacedItem != null)
                {
                    item.Animations.Remove(replacedItem);
                }

                item.Animations.Add(new AnimationChidItem(keyFrame));
            }
        }

        /// <summary>
        /// The frame at x pixels from the left of the tick bar's content: the inverse of its layout,
        /// a 12 px left margin and 10 px per frame, to the nearest frame.
        /// </summary>
        public static double PointX2Value(double x)
        {
            return Math.Round((x - 12) / 10);
        }
    }
}
