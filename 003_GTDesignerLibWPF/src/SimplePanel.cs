/*
 * Lays every child over the panel's whole area, one on top of another. Measuring offers each child
 * the full available size and reports the widest width and tallest height among them. Arranging
 * gives each child the full final rectangle.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace GTDesigner.Lib.WPF
{
    public class SimplePanel : Panel
    {
        protected override Size MeasureOverride(Size availableSize)
        {
            Size measureSize = new Size();
            foreach (UIElement child in InternalChildren)
            {
                if (child == null)
                {
                    continue;
                }

                child.Measure(availableSize);
                // Children of 100×20 and 40×60 give 100×60.
                measureSize.Width = Math.Max(measureSize.Width, child.DesiredSize.Width);
                measureSize.Height = Math.Max(measureSize.Height, child.DesiredSize.Height);
            }

            return measureSize;
        }

        protected override Size ArrangeOverride(Size arrangeSize)
        {
            foreach (UIElement child in InternalChildren)
            {
                child?.Arrange(new Rect(arrangeSize));
            }

            return arrangeSize;
        }
    }
}
