// Stand-in for Miniblink's browser window (see MiniblinkBrowser.cs): a Form filled by the browser.
// The page starts loading once the window is shown. Windows delivers WM_COPYDATA from another
// program to the window; Mono can't, so here each line of standard input is the payload of one
// WM_COPYDATA sent to this window, raised as CopyDataEvent on the UI thread.

using System;
using System.Threading;
using System.Windows.Forms;

namespace Miniblink
{
    public class MiniblinkForm : Form
    {
        private readonly MiniblinkBrowser browser = new MiniblinkBrowser { Dock = DockStyle.Fill };

        /// <summary>
        /// A transparent window shows the page's own transparency; here the page is drawn opaque.
        /// </summary>
        public MiniblinkForm(bool isTransparent)
        {
            Controls.Add(browser);
        }

        public event EventHandler<CopyDataEventArgs> CopyDataEvent;

        public event EventHandler<NetResponseEventArgs> NetResponse
        {
            add { browser.NetResponse += value; }
            remove { browser.NetResponse -= value; }
        }

        public event EventHandler<LoadUrlBeginEventArgs> LoadUrlBegin
        {
            add { browser.LoadUrlBegin += value; }
            remove { browser.LoadUrlBegin -= value; }
        }

        public event EventHandler<UrlChangedEventArgs> UrlChanged
        {
            add { browser.UrlChanged += value; }
            remove { browser.UrlChanged -= value; }
        }

        public event EventHandler<ConsoleMessageEventArgs> ConsoleMessage
        {
            add { browser.ConsoleMessage += value; }
            remove { browser.ConsoleMessage -= value; }
        }

        public event EventHandler<NavigateEventArgs> NavigateBefore
        {
            add { browser.NavigateBefore += value; }
            remove { browser.NavigateBefore -= value; }
        }

        public BrowserContext Context => browser.Context;

        public string DocumentTitle => browser.DocumentTitle;

        /// <summary>
        /// Whether the window is dragged by the page's elements of the drag class; nothing is
        /// dragged here.
        /// </summary>
        public bool DropByClass { get; set; }

        public void LoadUri(string uri) => browser.LoadUri(uri);

        public void StopLoading() => browser.StopLoading();

        public void SetProxy(WKEProxy proxy) => browser.SetProxy(proxy);

        public void RegisterNetFunc(object target) => browser.RegisterNetFunc(target);

        public object RunJs(string js) => browser.RunJs(js);

        public object CallJsFunc(string name, params object[] args) => browser.CallJsFunc(name, args);

        protected override void OnShown(EventArgs e)
        {
            browser.StartPending();
            if (CopyDataEvent != null)
            {
                new Thread(ReadCopyData) { IsBackground = true }.Start();
            }
            base.OnShown(e);
        }

        private void ReadCopyData()
        {
            string line;
            while ((line = Console.In.ReadLine()) != null)
            {
                string content = line;
                try
                {
                    BeginInvoke(new Action(() => CopyDataEvent?.Invoke(this, new CopyDataEventArgs(content))));
                }
                catch (InvalidOperationException)
                {
                    // The window is gone: no message reaches it.
                    return;
                }
            }
        }
    }
}
