using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

using GraphicsEngine;
using GTDesigner.Lib.WPF;
using NortaRix.WPFTitle;
using NortaRix.WPFTitle.Scrolling;

namespace WpfExample
{
    /// <summary>
    /// The host of the two WPF libraries (Windows only: WPF does not run under Mono): one window
    /// with the scrolling-number title, the properties it lists and the key-frame timeline. The
    /// title is driven only through ITitleControl: the caption and the number are set by element
    /// display name, the properties listed, then the title started. The timeline is bound to the
    /// key frames of one object: X at 1 s and 3 s, Y at 2 s.
    /// </summary>
    internal static class Program
    {
        [STAThread]
        private static void Main()
        {
            ScrollingWPFControl control = new ScrollingWPFControl { Height = 120 };
            ITitleControl title = control;
            title.SetProperty("标题", "Text", "Visitors");
            title.SetProperty("滚动值", "Text", "12,345");
            title.SetProperty("滚动值", "FontSize", "48");

            ListBox properties = new ListBox { Height = 200 };
            foreach (TitleProperty titleProperty in title.EnumProperty())
            {
                foreach (var property in titleProperty.properties)
                {
                    properties.Items.Add($"{titleProperty.element} {property.Key} = {property.Value}");
                }
            }

            GraphicsObject logo = new GraphicsObject { Name = "Logo" };
            logo.Transform.X = 100;
            logo.Transform.Y = 50;
            KeyFrameTransition transition = new KeyFrameTransition(logo);
            foreach ((string property, float time) in new[] { ("Transform.X", 1f), ("Transform.X", 3f), ("Transform.Y", 2f) })
            {
                GraphicsAnimation keyFrame = transition.CreateAnimationProperty(property);
                keyFrame.Time = time;
                transition.Children.Add(keyFrame);
            }
            StoryboardTimeline timeline = new StoryboardTimeline();
            timeline.Bind(new List<KeyFrameTransition> { transition });

            DockPanel panel = new DockPanel();
            DockPanel.SetDock(control, Dock.Top);
            DockPanel.SetDock(properties, Dock.Top);
            panel.Children.Add(control);
            panel.Children.Add(properties);
            panel.Children.Add(timeline);

            Window window = new Window { Title = "WpfExample", Width = 800, Height = 600, Content = panel };
            window.Loaded += (sender, e) => title.Start();
            new Application().Run(window);
        }
    }
}
