using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace NortaRix.WPFTitle.Scrolling
{
    /// <summary>
    /// A text whose number rolls from 0 up to TargetNumber while its clock plays. The clock is
    /// made once and waits (no begin time) until Start; the font properties of TextElement set on
    /// this element are the TextBlock's own, so they apply to the digits.
    /// </summary>
    public class ScrollingNumber : TextBlock
    {
        private static readonly TimeSpan ScrollDuration = TimeSpan.FromSeconds(3);

        /// <summary>
        /// How far the roll has gone, from 0 to 1; the clock animates it. Stopped, it falls back to
        /// 0; completed, it holds 1.
        /// </summary>
        private static readonly DependencyProperty ProgressProperty =
            DependencyProperty.Register("Progress", typeof(double), typeof(ScrollingNumber),
                new PropertyMetadata(0d, (d, e) => ((ScrollingNumber)d).UpdateText()));

        private readonly AnimationClock clock;

        private string targetNumber = "0";

        public event EventHandler Completed;
        public event EventHandler CurrentTimeInvalidated;

        public ScrollingNumber()
        {
            DoubleAnimation animation = new DoubleAnimation(0d, 1d, new Duration(ScrollDuration));
            animation.BeginTime = null;

            this.clock = animation.CreateClock();
            this.clock.Completed += (sender, e) =>
            {
                this.Completed?.Invoke(this, e);
            };
            this.clock.CurrentTimeInvalidated += (sender, e) =>
            {
                this.CurrentTimeInvalidated?.Invoke(this, e);
            };
            this.ApplyAnimationClock(ProgressProperty, this.clock);

            this.UpdateText();
        }

        /// <summary>
        /// The number the roll ends on, as the host gives it; shown as given once the roll is done.
        /// </summary>
        public string TargetNumber
        {
            get => this.targetNumber;
            set
            {
                this.targetNumber = value;
                this.UpdateText();
            }
        }

        /// <summary>
        /// Plays the roll from 0, also when the clock was paused.
        /// </summary>
        public void Start()
        {
            this.clock.Controller.Begin();
            this.clock.Controller.Resume();
        }

        public void Stop()
        {
            this.clock.Controller.Stop();
        }

        public void Pause()
        {
            this.clock.Controller.Pause();
        }

        public void Resume()
        {
            this.clock.Controller.Resume();
        }

        public void Restart()
        {
            this.Start();
        }

        public void Seek(double sec)
        {
            this.clock.Controller.Seek(TimeSpan.FromSeconds(sec), TimeSeekOrigin.BeginTime);
        }

        public void SeekAlignedToLastTick(double sec)
        {
            this.clock.Controller.SeekAlignedToLastTick(TimeSpan.FromSeconds(sec), TimeSeekOrigin.BeginTime);
        }

        /// <summary>
        /// Shows TargetNumber times the progress, with as many decimals as TargetNumber has and
        /// its thousands separators where it has them. A target that is no number is shown as is.
        /// </summary>
        private void UpdateText()
        {
            string target = this.targetNumber ?? string.Empty;
            double progress = (double)this.GetValue(ProgressProperty);

            if (progress >= 1d
                || !decimal.TryParse(target, NumberStyles.Number, CultureInfo.InvariantCulture, out decimal number))
            {
                this.Text = target;
                return;
            }

            int point = target.Trim().IndexOf('.');
            int decimals = point < 0 ? 0 : target.Trim().Length - point - 1;
            string format = (target.Contains(",") ? "N" : "F") + decimals;
            this.Text = (number * (decimal)progress).ToString(format, CultureInfo.InvariantCulture);
        }
    }
}
