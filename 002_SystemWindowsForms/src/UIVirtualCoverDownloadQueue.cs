using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Drawing;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace System.Windows.Forms
{
    /// <summary>
    /// Covers are requested by GetImageBy. A background loop started in the constructor caches each
    /// wrapper's Cover and redraws its row. Destory stops the loop.
    /// </summary>
    public class UIVirtualCoverDownloadQueue
    {
        /// <summary>
        /// Cached images belong to this queue and are disposed by Clear.
        /// </summary>
        private ConcurrentDictionary<IUIVirutalListViewItem, Image> ress;
        private ConcurrentQueue<DownloadCoverEntity> downlaods;

        private bool running = false;
        private Task task = null;
        private CancellationTokenSource tokenSource;

        public ListView ListView { private set; get; }

        public UIVirtualCoverDownloadQueue(ListView listView)
        {
            this.ListView = listView;
            this.ress = new ConcurrentDictionary<IUIVirutalListViewItem, Image>();
            downlaods = new ConcurrentQueue<DownloadCoverEntity>();
            this.Run();
        }


        private void RefreshItem(int index)
        {
            if (this.ListView == null) { return; }
            if (this.ListView.IsDisposed) { return; }
            if (this.ListView.Disposing) { return; }
            if (!this.ListView.IsHandleCreated) { return; }
            try
            {
                // Runs on the background thread. Invoke blocks until the redraw runs on the UI
                // thread; the checks above skip controls that are gone or have no handle.
                this.ListView?.Invoke(new Action(() =>
                {
                    try
                    {
                        if (index >= 0)
                        {
                            // Checking both sizes lets this work whether or not the list is in
                            // virtual mode.
                            if (index < this.ListView.VirtualListSize
                                 || index < this.ListView.Items.Count)
                            {
                                this.ListView.RedrawItems(index, index, true);
                            }
                        }
                    }
                    catch (Exception ex)
                    {

                    }
                }));
            }
            catch (Exception e)
            {

            }
        }

        private void Run()
        {
            this.running = true;
            this.tokenSource = new CancellationTokenSource();
            CancellationToken token = tokenSource.Token;
            // LongRunning gives the sleeping loop its own thread.
            task = Task.Factory.StartNew(() =>
              {
                  while (running && !token.IsCancellationRequested)
                  {
                      if (downlaods.Count > 0)
                      {
                          // All queued requests are handled each pass, then the loop sleeps, so a
                          // redraw can lag by about a second.
                          while (!token.IsCancellationRequested && downlaods.TryDequeue(out DownloadCoverEntity en))
                          {
                              // Every cache miss queues a request, so repeats are skipped once the
                              // wrapper is cached. A request with a null Cover is dropped and must
                              // be asked for again.
                              if (!ress.ContainsKey(en.Wrapper))
                              {
                                  if (en.Wrapper.Cover != null)
                                  {
                                      ress.TryAdd(en.Wrapper, en.Wrapper.Cover);
                                      RefreshItem(en.Index);
                                  }
                              }
                          }
                      }
                      token.WaitHandle.WaitOne(1000);
                  }
              }, TaskCreationOptions.LongRunning);
        }

        public void Destory()
        {
            if (task != null)
            {
                running = false;
                try
                {
                    // The loop only sees running=false after its current one-second sleep, so this
                    // wait can time out; the cancel then stops it before its next request.
                    if (!task.Wait(1000))
                    {
                        tokenSource?.Cancel();
                    }
                }
                finally
                {
                    task = null;

                }
            }
            // Images returned earlier by GetImageBy are disposed here and must not be used
            // afterwards.
            Clear();
        }

        public void Clear()
        {
            while (downlaods.Count > 0)
            {
                downlaods.TryDequeue(out DownloadCoverEntity name);
            }
            foreach (var kv in ress)
            {
                try
                {
                    kv.Value.Dispose();
                }
                catch { }
            }
            ress.Clear();
        }

        /// <summary>
        /// Returns the cached image, not a copy. On a miss it queues the request and returns null,
        /// and the row at index is redrawn once the cover is cached.
        /// </summary>
        public Image GetImageBy(int index, IUIVirutalListViewItem wrapper)
        {
            if (ress.ContainsKey(wrapper))
            {
                return ress[wrapper];
            }
            var dd = new DownloadCoverEntity();
            dd.Index = index;
            dd.Wrapper = wrapper;
            downlaods.Enqueue(dd);
            return null;
        }
    }

    public class DownloadCoverEntity
    {
        public IUIVirutalListViewItem Wrapper { get; set; }
        public int Index { get; set; }
    }
}
