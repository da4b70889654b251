using System;
using System.Windows;
using System.Windows.Threading;

namespace GTDesigner.Lib.WPF.Helpers
{
    /// <summary>
    /// Runs work on the UI dispatcher: the WPF application's, or the calling thread's where no WPF
    /// application runs (a host of another kind). BeginInvoke takes async lambdas too; they go on
    /// on the dispatcher after each await.
    /// </summary>
    public static class VlcContext
    {
        static Dispatcher UIDispatcher => Application.Current?.Dispatcher ?? Dispatcher.CurrentDispatcher;

        /// <summary>
        /// Runs the action and returns when it is done.
        /// </summary>
        public static void Invoke(Action action)
        {
            UIDispatcher.Invoke(action);
        }

        /// <summary>
        /// Queues the action and returns at once.
        /// </summary>
        public static void BeginInvoke(Action action)
        {
            UIDispatcher.BeginInvoke(action);
        }
    }
}
