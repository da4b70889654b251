// Stand-in for the Miniblink browser (a browser engine, not served): the attribute, event arguments,
// enums and proxy settings the callers use. See MiniblinkBrowser.cs.

using System;
using System.Collections.Generic;
using System.Threading;

namespace Miniblink
{
    /// <summary>
    /// Marks a public method of an object given to RegisterNetFunc: pages call it as a global
    /// function of the same name.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    public class NetFuncAttribute : Attribute
    {
    }

    public enum wkeProxyType
    {
        WKE_PROXY_NONE,
        WKE_PROXY_HTTP,
    }

    public struct WKEProxy
    {
        public wkeProxyType Type;
        public string HostName;
        public ushort Port;
    }

    public enum wkeConsoleLevel
    {
        Log,
        Error,
    }

    public enum NavigateType
    {
        NewWindow,
    }

    /// <summary>
    /// Where the browser runs page scripts and raises its events: by default through its own
    /// window, after SetDefaultContext through the synchronization context of the calling thread.
    /// </summary>
    public class BrowserContext
    {
        public SynchronizationContext SynchronizationContext { get; private set; }

        public void SetDefaultContext()
        {
            SynchronizationContext = SynchronizationContext.Current;
        }
    }

    public class UrlEventArgs : EventArgs
    {
        public UrlEventArgs(string url)
        {
            Url = url;
        }

        public string Url { get; }
    }

    /// <summary>
    /// The response to a page request arrived.
    /// </summary>
    public class NetResponseEventArgs : UrlEventArgs
    {
        public NetResponseEventArgs(string url) : base(url)
        {
        }
    }

    public class LoadUrlEndArgs : UrlEventArgs
    {
        public LoadUrlEndArgs(string url) : base(url)
        {
        }
    }

    /// <summary>
    /// A page request begins; WatchLoadUrlEnd asks to be called when it has loaded.
    /// </summary>
    public class LoadUrlBeginEventArgs : UrlEventArgs
    {
        internal readonly List<Action<LoadUrlEndArgs>> EndWatchers = new List<Action<LoadUrlEndArgs>>();

        public LoadUrlBeginEventArgs(string url) : base(url)
        {
        }

        public void WatchLoadUrlEnd(Action<LoadUrlEndArgs> callback)
        {
            EndWatchers.Add(callback);
        }
    }

    public class UrlChangedEventArgs : UrlEventArgs
    {
        public UrlChangedEventArgs(string url) : base(url)
        {
        }
    }

    public class NavigateEventArgs : UrlEventArgs
    {
        public NavigateEventArgs(string url, NavigateType type) : base(url)
        {
            Type = type;
        }

        public NavigateType Type { get; }
    }

    public class ConsoleMessageEventArgs : EventArgs
    {
        public ConsoleMessageEventArgs(wkeConsoleLevel level, string message)
        {
            Level = level;
            Message = message;
        }

        public wkeConsoleLevel Level { get; }
        public string Message { get; }
    }

    /// <summary>
    /// A WM_COPYDATA message to the window: its payload as text.
    /// </summary>
    public class CopyDataEventArgs : EventArgs
    {
        public CopyDataEventArgs(string content)
        {
            Content = content;
        }

        public string Content { get; }
    }
}
