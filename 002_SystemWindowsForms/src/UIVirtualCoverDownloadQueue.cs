/*
 * Caches cover images for virtual list view rows and loads them away from the UI thread.
 * GetImageBy returns a cached image, or queues a request and returns null. A long-running task
 * started by the constructor drains the queue about once a second, caches each cover that is
 * available and redraws that row on the UI thread. Destory stops the task and then calls Clear,
 * which empties the queue and disposes every cached image.
 */
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Drawing;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace System.Windows.Forms
{
    public class UIVirtualCoverDownloadQueue
    {
        /// <summary>
        /// Keyed by the row wrapper, so a cover is cached once per wrapper no matter which index
        /// asked for it.
        /// </summary>
        private ConcurrentDictionary<IUIVirutalListViewItem, Image> covers;
        private ConcurrentQueue<DownloadCoverEntity> downlaods;

        private bool running = false;
        private Task task = null;
        private CancellationTokenSource tokenSource;

        public ListView ListView { private set; get; }

        public UIVirtualCoverDownloadQueue(ListView listView)
        {
            this.ListView = listView;
            this.covers = new ConcurrentDictionary<IUIVirutalListViewItem, Image>();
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
                // Invoke runs the redraw on the thread that owns the list view and blocks the
                // worker until it finishes; any exception, such as the control being disposed
                // meanwhile, is swallowed.
                this.ListView?.Invoke(new Action(() =>
                {
                    try
                    {
                        if (index >= 0)
                        {
                            // The index is checked against both sizes, so a row that went out of
                            // range after its request was queued is not redrawn.
                            if (index < this.ListView.VirtualListSize
                                 || index < this.ListView.Items.Count)
                            {
                                this.ListView.RedrawItems(index, index, true);
                            }
                        }
                    }
                    catch (Exception)
                    {

                    }
                }));
            }
            catch (Exception)
            {

            }
        }

        private void Run()
        {
            this.running = true;
            this.tokenSource = new CancellationTokenSource();
            CancellationToken token = tokenSource.Token;
            task = Task.Factory.StartNew(() =>
              {
                  while (running && !token.IsCancellationRequested)
                  {
                      if (downlaods.Count > 0)
                      {
                          while (!token.IsCancellationRequested && downlaods.TryDequeue(out DownloadCoverEntity request))
                          {
                              // The same wrapper can be queued many times before its cover is
                              // cached; once it is cached, later requests for it are skipped.
                              if (!covers.ContainsKey(request.Wrapper))
                              {
                                  // A request whose Cover is still null is dropped, not re-queued;
                                  // the next GetImageBy call for that row queues it again.
                                  if (request.Wrapper.Cover != null)
                                  {
                                      covers.TryAdd(request.Wrapper, request.Wrapper.Cover);
                                      RefreshItem(request.Index);
                                  }
                              }
                          }
                      }
                      // Waiting on the token's handle instead of sleeping lets a cancel end the
                      // pause at once.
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
            Clear();
        }

        public void Clear()
        {
            while (downlaods.Count > 0)
            {
                downlaods.TryDequeue(out DownloadCoverEntity request);
            }
            foreach (var kv in covers)
            {
                try
                {
                    // An exception from disposing one image is ignored so the remaining images are
                    // still disposed.
                    kv.Value.Dispose();
                }
                catch { }
            }
            covers.Clear();
        }

        public Image GetImageBy(int index, IUIVirutalListViewItem wrapper)
        {
            if (covers.ContainsKey(wrapper))
            {
                return covers[wrapper];
            }
            var request = new DownloadCoverEntity();
            request.Index = index;
            request.Wrapper = wrapper;
            // Returning null lets the caller draw without a cover for now; the redraw triggered
            // after caching calls back here and finds the image.
            downlaods.Enqueue(request);
            return null;
        }
    }

    public class DownloadCoverEntity
    {
        public IUIVirutalListViewItem Wrapper { get; set; }
        public int Index { get; set; }
    }
}
