/*
 * Shows the key-frame animations of bound KeyFrameTransition objects as a timeline. Bind copies
 * the transitions and groups each one's GraphicsAnimation children by property into
 * PropertyAnimationItem rows, which icProperties and icKeyFrames show grouped by object. Bind also
 * subscribes to each animated object and its transform. Edits made while the timeline is not
 * playing then add key frames at the current Position and select the edited row. Messenger
 * registrations keep the timeline state and Position current, Init undoes Bind before every
 * rebind, and the two scroll viewers are kept vertically aligned.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;

using GraphicsEngine;
using GraphicsEngine.Messaging;

using GTDesigner.Lib.WPF.Helpers;
using GTDesigner.Lib.WPF.Models;

namespace GTDesigner.Lib.WPF
{
    /// <summary>
    /// StoryboardTimeline.xaml 的交互逻辑
    /// </summary>
    public partial class StoryboardTimeline : UserControl, INotifyPropertyChanged
    {
        #region fields

        /// <summary>
        /// Guards for the two-way scroll sync between svLeft and svRight; each is cleared only
        /// while the other viewer is being scrolled from code.
        /// </summary>
        bool m_IsLeftCanScroll = true;
        bool m_IsRightCanScroll = true;
        /// <summary>
        /// Set by a left-button press inside svRight's tick area and consumed by the matching
        /// release.
        /// </summary>
        bool m_IsSvRightMouseDown = false;

        /// <summary>
        /// Becomes true on the first non-empty Bind, the only time Position is reset to 10.
        /// </summary>
        bool m_IsFirstLoaded = false;

        /// <summary>
        /// True while a delayed row selection from CurrentObject_PropertyChanged is pending.
        /// </summary>
        bool m_IsUpdating = false;

        IList<KeyFrameTransition> m_KeyFrameTransitions;

        GraphicsTimelineState m_TimelineState;

        /// <summary>
        /// Holds ten times the timeline position: OnTimelinePositionChanged multiplies by 10 and
        /// key frames are added at Position / 10.
        /// </summary>
        double m_Position = 0;

        bool m_IsKeyFrameAnimation = false;

        bool m_IsAddKeyFrameEnabled = false;

        #endregion

        #region properties

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Stores the value and raises PropertyChanged under the caller's name only when it
        /// differs; an equal value returns false with no event.
        /// </summary>
        bool Set<T>(ref T field, T newValue, [CallerMemberName] string propertyName = "")
        {
            if (EqualityComparer<T>.Default.Equals(field, newValue))
            {
                return false;
            }

            field = newValue;
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
            return true;
        }

        public double Position
        {
            get => m_Position;
            set
            {
                Set(ref m_Position, value);
            }
        }

        public bool IsKeyFrameAnimation
        {
            get => m_IsKeyFrameAnimation;
            private set
            {
                Set(ref m_IsKeyFrameAnimation, value);
            }
        }

        public bool IsAddKeyFrameEnabled
        {
            get => m_IsAddKeyFrameEnabled;
            private set
            {
                Set(ref m_IsAddKeyFrameEnabled, value);
            }
        }

        /// <summary>
        /// A plain list, so changes to it raise no collection events; icProperties shows the list
        /// itself, icKeyFrames a copy.
        /// </summary>
        public List<PropertyAnimationItem> PropertyAnimations { get; } = new List<PropertyAnimationItem>();

        void OnDispose()
        {
            foreach (PropertyAnimationItem propertyAnimationItem in PropertyAnimations)
            {
                propertyAnimationItem.Dispose();
            }

            Init();
        }

        #endregion

        public StoryboardTimeline()
        {
            InitializeComponent();

            Messenger.Default.Register<GraphicsTimeline>(this, GraphicsMessagerTokens.GraphicsTimelineStateChanged, OnTimelineStateChanged);
            Messenger.Default.Register<string>(this, GraphicsMessagerTokens.PauseAnimationToken, OnPauseAnimation);
            Messenger.Default.Register<GraphicsTimeline>(this, GraphicsMessagerTokens.GraphicsTimelinePositionChanged, OnTimelinePositionChanged);
        }

        /// <summary>
        /// Undoes Bind: removes the handlers from every bound object and its transform, clears the
        /// transform's Object link, detaches both item controls before clearing their rows, and
        /// drops the transition copy.
        /// </summary>
        void Init()
        {
            IsAddKeyFrameEnabled = false;

            if (m_KeyFrameTransitions != null)
            {
                GraphicsObject graphicsObject = null;
                foreach (KeyFrameTransition keyFrameTransition in m_KeyFrameTransitions)
                {
                    graphicsObject = keyFrameTransition.CurrentObject;
                    if (graphicsObject != null)
                    {
                        graphicsObject.PropertyChanged -= CurrentObject_PropertyChanged;

                        GraphicsTransform graphicsTransform = graphicsObject.Transform;
                        if (graphicsTransform != null)
                        {
                            graphicsTransform.PropertyChanged -= CurrentObject_PropertyChanged;
                            graphicsTransform.Object = null;
                        }
                    }
                }
            }

            icProperties.ItemsSource = null;
            icKeyFrames.ItemsSource = null;

            foreach (PropertyAnimationItem propertyAnimationItem in PropertyAnimations)
            {
                propertyAnimationItem.Clear();
            }

            PropertyAnimations.Clear();
            m_KeyFrameTransitions?.Clear();
            m_KeyFrameTransitions = null;
        }

        /// <summary>
        /// Transform events are mapped back to their object through the Object link set in Bind;
        /// objects with no live, undisposed transition are ignored.
        /// </summary>
        void CurrentObject_PropertyChanged(object sender, GraphicsPropertyEventArgs e)
        {
            GraphicsObject currentObject = null;
            if (sender is GraphicsTransform graphicsTransform)
                currentObject = graphicsTransform.Object;
            else
                currentObject = sender as GraphicsObject;

            IList<KeyFrameTransition> keyFrameTransitions = m_KeyFrameTransitions;
            if (currentObject == null || keyFrameTransitions == null)
                return;

            KeyFrameTransition keyFrameTransition = keyFrameTransitions.FirstOrDefault(f => f.CurrentObject == currentObject);
            if (currentObject.IsDisposed || keyFrameTransition == null || keyFrameTransition.IsDisposed)
                return;

            string name = e.Property.Name;
            // Renames are handled before the Playing check, so they reach the row even during
            // playback.
            if (name == "Name")
            {
                PropertyAnimationItem propertyAnimationItem = PropertyAnimations.FirstOrDefault(f => f.Object == currentObject);
                // FirstOrDefault returns null here if the object has no animation items.
                if (propertyAnimationItem != null)
                    propertyAnimationItem.ObjectName = e.Property.Value?.ToString();
                return;
            }

            // Changes made while the timeline plays record no key frames and change no selection.
            if (m_TimelineState == GraphicsTimelineState.Playing)
                return;

            // Only names LibHelper.IsValidPropertyName accepts produce key frames; pais holds
            // every row of the changed object.
            if (LibHelper.IsValidPropertyName(name))
            {
                var pais = PropertyAnimations.Where(w => w.Object == currentObject).ToArray();

                // The first change in a burst queues one selection that runs after 300 ms;
                // m_IsUpdating stays set until then, so changes in that window queue nothing and
                // the selection uses the first change's property name.
                if (!m_IsUpdating)
                {
                    m_IsUpdating = true;
                    VlcContext.BeginInvoke(async () =>
                    {
                        await Task.Delay(300);

                        SetSinglePropertySelected(pais, name);
                        m_IsUpdating = false;
                    });
                }

                // Key frames are added for every change, not just the first of a burst, at
                // Position / 10: Position 25 gives 2.5.
                VlcContext.Invoke(() =>
                {
                    LibHelper.AddKeyFrames(pais, keyFrameTransition, (float)(Position / 10d), name);
                });
            }
        }

        public void Bind(IList<KeyFrameTransition> keyFrameTransitions)
        {
            // Same count with no current transition missing from the new list returns without
            // resetting: [A, B] then [B, A] keeps the existing rows and handlers.
            if (m_KeyFrameTransitions != null && keyFrameTransitions != null)
            {
                if (m_KeyFrameTransitions.Count == keyFrameTransitions.Count
                    && m_KeyFrameTransitions.Except(keyFrameTransitions).Count() == 0)
                {
                    return;
                }
            }

            Init();

            if (keyFrameTransitions == null || keyFrameTransitions.Count < 1)
            {
                IsKeyFrameAnimation = false;
                return;
            }

            PropertyAnimations.Clear();
            // A copy, so that Init clears this control's list and not the caller's.
            m_KeyFrameTransitions = new List<KeyFrameTransition>(keyFrameTransitions);
            foreach (KeyFrameTransition keyFrameTransition in keyFrameTransitions)
            {
                Bind(keyFrameTransition);
            }

            // Only the first non-empty bind moves Position to 10, which is 1 on the timeline's
            // scale.
            if (!m_IsFirstLoaded)
            {
                m_IsFirstLoaded = true;
                Position = 10;
            }

            IsKeyFrameAnimation = true;

            // Both views group rows by their Object property; icKeyFrames gets a separate
            // collection, so later changes to PropertyAnimations do not reach it.
            icProperties.ItemsSource = PropertyAnimations;
            var collectionView = CollectionViewSource.GetDefaultView(icProperties.ItemsSource);
            collectionView.GroupDescriptions.Clear();
            collectionView.GroupDescriptions.Add(new PropertyGroupDescription("Object"));

            icKeyFrames.ItemsSource = new ObservableCollection<PropertyAnimationItem>(PropertyAnimations);
            collectionView = CollectionViewSource.GetDefaultView(icKeyFrames.ItemsSource);
            collectionView.GroupDescriptions.Clear();
            collectionView.GroupDescriptions.Add(new PropertyGroupDescription("Object"));
        }

        void Bind(KeyFrameTransition keyFrameTransition)
        {
            // Fewer initial properties than LibHelper.ValidPropertyNames rebuilds the list with
            // one property per valid name, in that order; this runs even when the method returns
            // early below.
            if (keyFrameTransition.InitProperties != null && keyFrameTransition.InitProperties.Count < LibHelper.ValidPropertyNames.Length)
            {
                keyFrameTransition.InitProperties.Clear();
                foreach (var validPropertyName in LibHelper.ValidPropertyNames)
                {
                    keyFrameTransition.InitProperties.Add(keyFrameTransition.CreateAnimationProperty(LibHelper.GetPropertyName(validPropertyName)));
                }
            }

            GraphicsPropertiesList animations = keyFrameTransition.Children;
            GraphicsObject currentObject = keyFrameTransition.CurrentObject;
            if (animations == null || currentObject == null || currentObject.IsDisposed)
                return;

            // Removing before adding avoids a second subscription when the same object is bound
            // again.
            currentObject.PropertyChanged -= CurrentObject_PropertyChanged;
            currentObject.PropertyChanged += CurrentObject_PropertyChanged;

            GraphicsTransform graphicsTransform = currentObject.Transform;
            if (graphicsTransform != null)
            {
                graphicsTransform.Object = currentObject;
                graphicsTransform.PropertyChanged -= CurrentObject_PropertyChanged;
                graphicsTransform.PropertyChanged += CurrentObject_PropertyChanged;
            }

            // Children that are GraphicsAnimation are grouped by their Property string, each kept
            // once per group; other children are skipped.
            var dictAnimations = new Dictionary<string, List<GraphicsAnimation>>();
            List<GraphicsAnimation> props = null;
            for (int i = 0; i < animations.Count; i++)
            {
                if (animations[i] is GraphicsAnimation animation)
                {
                    if (dictAnimations.TryGetValue(animation.Property, out props))
                    {
                        if (!props.Contains(animation))
                            props.Add(animation);
                    }
                    else
                    {
                        props = new List<GraphicsAnimation>() { animation };
                        dictAnimations.Add(animation.Property, props);
                    }
                }
            }

            var tempPais = new List<PropertyAnimationItem>(dictAnimations.Count);
            PropertyAnimationItem pai = null;
            foreach (var dictAnimation in dictAnimations)
            {
                pai = new PropertyAnimationItem();
                pai.Object = currentObject;
                pai.ObjectName = currentObject.Name;
                pai.PropertyName = GetSubPropertyName(dictAnimation.Key);
                pai.PropertyShowName = LibHelper.GetPropertyShowName(pai.PropertyName);
                pai.Animations = new ObservableCollection<AnimationChidItem>(dictAnimation.Value.Select(s => new AnimationChidItem(s)));

                tempPais.Add(pai);
                PropertyAnimations.Add(pai);
            }

            // The count is taken before LibHelper.Init so rows added in the loop above are not
            // added twice. With no children, tempPais is still empty when LibHelper.Init receives
            // it, and any rows it holds afterwards are added to PropertyAnimations below.
            int animatedPropertyCount = tempPais.Count;
            if (keyFrameTransition.Children.Count < 1)
                LibHelper.Init(tempPais, keyFrameTransition);

            if (animatedPropertyCount == 0)
            {
                foreach (PropertyAnimationItem animationItem in tempPais)
                {
                    PropertyAnimations.Add(animationItem);
                }
            }
        }

        #region methods

        /// <summary>
        /// Returns the text after the last dot, so "A.B.C" gives "C"; text without a dot comes back
        /// unchanged.
        /// </summary>
        public string GetSubPropertyName(string propertyName)
        {
            if (propertyName.Contains("."))
            {
                string[] names = propertyName.Split('.');
                return names[names.Length - 1];
            }

            return propertyName;
        }

        private void OnTimelinePositionChanged(GraphicsTimeline timeline)
        {
            // Updates are taken only while playing; the position is scaled by 10 and rounded up,
            // so 1.23 becomes 12.3 and then 13.
            if (m_TimelineState != GraphicsTimelineState.Playing)
                return;

            Position = (int)Math.Ceiling(timeline.Position * 10);
        }

        private void OnTimelineStateChanged(GraphicsTimeline timeline)
        {
            m_TimelineState = timeline.State;

            // tickBar ignores the mouse while playing, which also stops
            // SvRight_PreviewMouseLeftButtonDown from starting a click.
            VlcContext.BeginInvoke(() =>
            {
                tickBar.IsHitTestVisible = m_TimelineState != GraphicsTimelineState.Playing;
            });
        }

        private void OnPauseAnimation(string content)
        {
            m_TimelineState = GraphicsTimelineState.Paused;

            VlcContext.BeginInvoke(() =>
            {
                tickBar.IsHitTestVisible = m_TimelineState != GraphicsTimelineState.Playing;
            });
        }

        #endregion

        /// <summary>
        /// Copies the sender's vertical offset to svLeft with m_IsLeftCanScroll cleared, so a
        /// ScrollChanged from svLeft raised during that call returns early; SvLeft_ScrollChanged
        /// mirrors this for svRight.
        /// </summary>
        private void ScrollViewer_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            if (!m_IsRightCanScroll)
                return;

            ScrollViewer sv = sender as ScrollViewer;
            m_IsLeftCanScroll = false;
            svLeft.ScrollToVerticalOffset(sv.VerticalOffset);
            m_IsLeftCanScroll = true;
        }

        private void SvLeft_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            if (!m_IsLeftCanScroll)
                return;

            ScrollViewer sv = sender as ScrollViewer;
            m_IsRightCanScroll = false;
            svRight.ScrollToVerticalOffset(sv.VerticalOffset);
            m_IsRightCanScroll = true;
        }

        PropertyAnimationItem[] GetSelectedPropertyAnimationItems()
        {
            return PropertyAnimations.Where(f => f.IsSelected).ToArray();
        }

        private void StackPanel_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            e.Handled = true;
            FrameworkElement fe = sender as FrameworkElement;
            if (!(fe.Tag is PropertyAnimationItem propertyAnimationItem))
                return;

            // Selection is single: every other row is deselected before the clicked one is
            // selected.
            foreach (PropertyAnimationItem item in PropertyAnimations)
            {
                if (item != propertyAnimationItem)
                    item.IsSelected = false;
            }

            propertyAnimationItem.IsSelected = true;

            // Any is true whenever the clicked row is in PropertyAnimations, so adding key frames
            // is then enabled exactly when Position is above 0.
            IsAddKeyFrameEnabled = Position > 0 && PropertyAnimations.Any(a => a.IsSelected);
        }

        private void SetSinglePropertySelected(IEnumerable<PropertyAnimationItem> propertyAnimationItems, string propertyName)
        {
            // Takes the first row of the changed object with the matching property name; with no
            // match nothing changes, otherwise only that row stays selected and its index is
            // recorded.
            PropertyAnimationItem pai = propertyAnimationItems.FirstOrDefault(f => f.PropertyName == propertyName);
            if (pai != null)
            {
                int index = -1;
                PropertyAnimationItem item = null;
                for (int i = 0; i < PropertyAnimations.Count; i++)
                {
                    item = PropertyAnimations[i];
                    if (item != pai)
                        item.IsSelected = false;
                    else
                    {
                        index = i;
                        item.IsSelected = true;
                    }
                }

                int splitCount = propertyAnimationItems.Count();
                if (index > -1 && splitCount > 0)
                {
                    // Integer division rounds index down to a multiple of splitCount before adding
                    // one: index 7 with 3 rows gives 2 * 3 + 1 = 7, so the offset is 7 *
                    // (UIPropertyItemHeight + 1); indexes 6 and 8 give the same.
                    double selectItemOffset = (index / splitCount * splitCount + 1) * (LibHelper.UIPropertyItemHeight + 1);

                    Thickness padding = svLeft.Padding;
                    // A row above the current offset scrolls to half a row above it; one past the
                    // offset plus ScrollableHeight less vertical padding scrolls to half a row
                    // below it.
                    if (selectItemOffset < svLeft.VerticalOffset)
                    {
                        svLeft.ScrollToVerticalOffset(selectItemOffset - LibHelper.UIPropertyItemHeight / 2);
                    }
                    else if (selectItemOffset > svLeft.VerticalOffset + svLeft.ScrollableHeight - padding.Top - padding.Bottom)
                    {
                        svLeft.ScrollToVerticalOffset(selectItemOffset + LibHelper.UIPropertyItemHeight / 2);
                    }
                }
            }
        }

        private void SvRight_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // A release moves tickBar only after a press inside the tick area, and only if it lies
            // left of tickBar's right margin and above its bottom margin.
            if (!m_IsSvRightMouseDown)
                return;
            m_IsSvRightMouseDown = false;

            var p = e.GetPosition(sender as UIElement);
            Thickness tickBarMargin = tickBar.Margin;
            if (p.X > svRight.ActualWidth - tickBarMargin.Right || p.Y > svRight.ActualHeight - tickBarMargin.Bottom)
                return;

            tickBar.SetValueFromMousePoint(p);
        }

        private void SvRight_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            var p = e.GetPosition(sender as UIElement);
            Thickness tickBarMargin = tickBar.Margin;
            // The press counts only while tickBar accepts the mouse and the point lies within
            // svRight, excluding tickBar's right and bottom margins.
            if (tickBar.IsHitTestVisible && p.X >= 0 && p.Y >= 0 && p.X <= svRight.ActualWidth - tickBarMargin.Right && p.Y <= svRight.ActualHeight - tickBarMargin.Bottom)
            {
                m_IsSvRightMouseDown = true;
            }
            else
            {
                m_IsSvRightMouseDown = false;
            }
        }

        private void SvRight_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            // Ctrl plus wheel scrolls svRight sideways instead of vertically: a delta of 120 at
            // offset 300 moves to 180.
            if ((Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control)
            {
                e.Handled = true;
                svRight.ScrollToHorizontalOffset(svRight.HorizontalOffset - e.Delta);
            }
        }
    }
}
