/*
 * Tests the timeline helpers without WPF. PointX2Value turns a tick-bar x back into a frame. Init
 * and AddKeyFrames turn property-change events into key frames on the transition and entries in
 * per-property rows. GraphicsTimeline announces its changes through the shared Messenger.Default,
 * filtered by timeline instance.
 */
using System.Collections.Generic;
using System.Linq;
using GraphicsEngine;
using GraphicsEngine.Messaging;
using GTDesigner.Lib.WPF;
using GTDesigner.Lib.WPF.Helpers;
using GTDesigner.Lib.WPF.Models;
using Xunit;

namespace Program.Tests.GTDesignerLibWPF
{
    // The timeline's logic that runs without WPF (WPF does not run under Mono): LibHelper as
    // StoryboardTimeline and TimelineTickBar call it, and the engine's messages they listen to.
    public class TimelineTests
    {
        [Fact]
        public void PointX2ValueGivesTheFrameTheTickBarDrawsThere()
        {
            // OnRender draws frame i at x = 12 + 10 * i - HorizontalOffset; the callers add the
            // offset back before calling PointX2Value.
            for (int frame = 0; frame < 30; frame++)
            {
                // Frame 3, for example, is drawn at x = 42. The asserts require 38, 42 and 46 all
                // to give 3, so x may be off by up to 4 pixels either way within a 10-pixel step.
                double x = 12 + 10 * frame;
                Assert.Equal(frame, LibHelper.PointX2Value(x));
                Assert.Equal(frame, LibHelper.PointX2Value(x + 4));
                Assert.Equal(frame, LibHelper.PointX2Value(x - 4));
            }
        }

        [Fact]
        public void TransformChangeAddsAKeyFrameAtThePositionToTheTransitionAndItsRow()
        {
            var image = new ImageObject { Name = "logo" };
            var transition = new KeyFrameTransition(image);
            var rows = new List<PropertyAnimationItem>();
            // Init must fill the empty list with one row per ValidPropertyNames entry, in the same
            // order, each tagged with the image's Name.
            LibHelper.Init(rows, transition);
            Assert.Equal(LibHelper.ValidPropertyNames, rows.Select(r => r.PropertyName));
            Assert.All(rows, r => Assert.Equal("logo", r.ObjectName));

            // As StoryboardTimeline.CurrentObject_PropertyChanged: a valid name gets a key frame at
            // Position / 10; other names none.
            double position = 25;
            // The local function captures position, so reassigning it later moves where the next
            // key frames land.
            void OnPropertyChanged(object sender, GraphicsPropertyEventArgs e)
            {
                if (LibHelper.IsValidPropertyName(e.Property.Name))
                    LibHelper.AddKeyFrames(rows.ToArray(), transition, (float)(position / 10d), e.Property.Name);
            }
            image.PropertyChanged += OnPropertyChanged;
            image.Transform.PropertyChanged += OnPropertyChanged;
            // Both changes happen at position 25, so both go to time 2.5. The asserts expect a
            // single frame there holding 60, so the second change replaces the value instead of
            // adding a frame.
            image.Transform.X = 40;
            image.Transform.X = 60;
            position = 40;
            image.Transform.X = 80;
            // SizeMode reaches the same handler, but the asserts expect no key frame from it.
            image.SizeMode = GraphicsBitmapSizeMode.Stretch;

            GraphicsAnimation[] keyFrames = transition.Children.OfType<GraphicsAnimation>().ToArray();
            Assert.Equal(new[] { 2.5f, 4f }, keyFrames.Select(k => k.Time));
            Assert.Equal(new object[] { 60f, 80f }, keyFrames.Select(k => k.Value));
            // The animation stores the full path Transform.X, while its row is named just X.
            Assert.All(keyFrames, k => Assert.Equal("Transform.X", k.Property));
            PropertyAnimationItem row = rows.Single(r => r.PropertyName == "X");
            Assert.Equal(keyFrames, row.Animations.Select(a => a.Animation));
            Assert.All(rows.Where(r => r != row), r => Assert.Empty(r.Animations));
        }

        [Fact]
        public void TimelineSendsItsStateAndPositionUnderTheirTokens()
        {
            var states = new List<GraphicsTimelineState>();
            var positions = new List<double>();
            var timeline = new GraphicsTimeline();
            // Messenger.Default is shared, so the identity check keeps messages from other
            // timelines out of these lists.
            Messenger.Default.Register<GraphicsTimeline>(this, GraphicsMessagerTokens.GraphicsTimelineStateChanged, t => { if (t == timeline) states.Add(t.State); });
            Messenger.Default.Register<GraphicsTimeline>(this, GraphicsMessagerTokens.GraphicsTimelinePositionChanged, t => { if (t == timeline) positions.Add(t.Position); });

            timeline.State = GraphicsTimelineState.Playing;
            timeline.Position = 1.23;
            // Setting the same value twice sends only one position message, so only real changes
            // are announced.
            timeline.Position = 1.23;
            timeline.State = GraphicsTimelineState.Paused;

            Assert.Equal(new[] { GraphicsTimelineState.Playing, GraphicsTimelineState.Paused }, states.ToArray());
            Assert.Equal(new[] { 1.23 }, positions);
        }
    }
}
