using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Runtime.CompilerServices;

using GraphicsEngine;

namespace GTDesigner.Lib.WPF.Models
{
    /// <summary>
    /// One row of the timeline: an animated property of an object and its key frames.
    /// </summary>
    public class PropertyAnimationItem : INotifyPropertyChanged, IDisposable
    {
        bool m_IsSelected;
        string m_ObjectName;

        public event PropertyChangedEventHandler PropertyChanged;

        public GraphicsObject Object { get; set; }

        public string ObjectName
        {
            get => m_ObjectName;
            set => Set(ref m_ObjectName, value);
        }

        /// <summary>
        /// The property's own name, the last part of its path, such as "X".
        /// </summary>
        public string PropertyName { get; set; }

        public string PropertyShowName { get; set; }

        public ObservableCollection<AnimationChidItem> Animations { get; set; }

        public bool IsSelected
        {
            get => m_IsSelected;
            set => Set(ref m_IsSelected, value);
        }

        void Set<T>(ref T field, T newValue, [CallerMemberName] string propertyName = "")
        {
            if (EqualityComparer<T>.Default.Equals(field, newValue))
            {
                return;
            }

            field = newValue;
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Empties the row's key frames; the transition keeps its own.
        /// </summary>
        public void Clear()
        {
            Animations?.Clear();
        }

        /// <summary>
        /// Empties the row and lets go of its object.
        /// </summary>
        public void Dispose()
        {
            Clear();
            Object = null;
        }
    }
}
