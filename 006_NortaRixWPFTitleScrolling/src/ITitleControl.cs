using System;
using System.Collections.Generic;

namespace NortaRix.WPFTitle
{
    /// <summary>
    /// The contract between the title host and a WPF title plug-in: the host plays the title and
    /// lists and sets its text properties by element display name.
    /// </summary>
    public interface ITitleControl
    {
        /// <summary>
        /// Raised when the title's animation has played to its end.
        /// </summary>
        event EventHandler Completed;

        /// <summary>
        /// Raised whenever the current time of the title's animation changes.
        /// </summary>
        event EventHandler CurrentTimeInvalidated;

        void Start();

        void Stop();

        void Resume();

        void Pause();

        void Reset();

        /// <summary>
        /// Moves the animation to sec seconds from its beginning at the next tick.
        /// </summary>
        void Seek(double sec);

        /// <summary>
        /// Moves the animation to sec seconds from its beginning at once.
        /// </summary>
        void SeekAlignedToLastTick(double sec);

        /// <summary>
        /// One entry for each element the host may change.
        /// </summary>
        List<TitleProperty> EnumProperty();

        /// <summary>
        /// Sets the property key of the element whose display name is element.
        /// </summary>
        void SetProperty(string element, string key, string value);
    }
}
