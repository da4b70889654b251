/*
 * Base class that turns a document into one image file per page and caches the file paths. A
 * public constructor stores the source, as a path or a stream, together with the output settings.
 * It then calls the abstract init, which opens the document and sets pageCount. GetPage checks the
 * index and returns the cached path if that file still exists. Otherwise it has the subclass's
 * ToImage write the page, all under a single lock, and it can queue background renders of
 * neighbouring pages.
 */
using Aspose.Words;
using Aspose.Words.Saving;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Drawing.Imaging;
using System.IO;
using System.Threading.Tasks;

namespace VZOfficeSDK
{
    public abstract class VZOffice : IVZOffice, IDisposable
    {

        protected volatile int pageCount;

        /// <summary>
        /// Maps a page index and format to the path of the written file. An entry is added only
        /// after ToImage returns.
        /// </summary>
        protected ConcurrentDictionary<CacheKey, string> cache = new ConcurrentDictionary<CacheKey, string>();

        public float Scale { get; set; } = 1.2f;

        /// <summary>
        /// Read by PDFVZOffice and WordsVZOffice. WordsVZOffice and AsposePPTVZOffice read Scale.
        /// </summary>
        public int Resoultion { get; set; } = 160;

        public string FilePath { get; private set; }

        public Stream Source { get; private set; }

        public bool IsFromStream { get { return Source != null; } }

        public string Folder { get; private set; }

        public string Prefix { get; private set; }


        public VZSaveImageFormat Format { get; private set; }

        public string Ext
        {
            get
            {
                // For example, PNG gives ".png".
                return "." + Format.ToString().ToLower();
            }
        }

        public int PageCount { get { return pageCount; } }

        private VZOffice(string folder, string prefix, VZSaveImageFormat fotmat)
        {
            Folder = folder;
            Prefix = prefix;
            Format = fotmat;
        }



        /// <summary>
        /// init runs before any derived constructor body, so subclasses can't rely on state set in
        /// their own constructors.
        /// </summary>
        public VZOffice(string filePath, string folder, string prefix, VZSaveImageFormat fotmat) : this(folder, prefix, fotmat)
        {
            FilePath = filePath;
            init();
        }

        public VZOffice(Stream stream, string folder, string prefix, VZSaveImageFormat fotmat) : this(folder, prefix, fotmat)
        {
            Source = stream;
            init();
        }

        protected abstract void init();

        protected void DoCacheNearBy(int index)
        {
            // Index 5 queues pages 3 and 4, then pages 6 and 7. Pages outside 0 to PageCount-1
            // make GetPage throw inside a task that nothing waits on.
            int st = index - 2;
            int end = index + 1;

            for (int i = st; i < index; i++)
            {
                int page = i;
                // Each task renders without further neighbours. It blocks on the cache lock until
                // the calling GetOrAddCache returns.
                Task.Factory.StartNew(() => {
                    GetPage(page);
                });
            }

            for (int i = end; i < end + 2; i++)
            {
                int page = i;
                Task.Factory.StartNew(() => {
                    GetPage(page);
                });
            }
        }

        protected abstract string ToImage(int index);

        protected ImageFormat getOptFormat()
        {
           switch (Format)
            {
                case VZSaveImageFormat.BMP:
                    return ImageFormat.Bmp;
                case VZSaveImageFormat.JPEG:
                    return ImageFormat.Jpeg;
                case VZSaveImageFormat.PNG:
                default:
                    return ImageFormat.Png;
            }
        }

        public virtual string GetPage(int index, bool cacheNearby)
        {
            return GetOrAddCache(index, cacheNearby);

        }

        public virtual string GetPage(int index)
        {
            return this.GetOrAddCache(index, false);
        }

        protected string getPath(int index)
        {
            // Prefix "p", index 3 and PNG give "p3.png" inside Folder. Indexes are 0-based.
            string imgName = $"{Prefix}{index}.{Format.ToString().ToLower()}";
            return Path.Combine(Folder, imgName);
        }

        public List<string> GetAllPageFullPath()
        {
            List<string> list = new List<string>();

            // Lists the paths every page would have, whether or not those pages have been written
            // yet.
            for (int i = 0; i < PageCount; i++)
            {
                list.Add(getPath(i));
            }

            return list;
        }

        protected string GetOrAddCache(int index, bool cacheNearby)
        {

            // Valid indexes run from 0 to PageCount-1. A document with no pages makes every index
            // throw.
            if (index < 0 || index > PageCount - 1)
            {
                throw new IndexOutOfRangeException("index");
            }

            CacheKey ck = new CacheKey(index, Format);

            // Pages are written one at a time: the document is not safe across threads, and a page
            // that another thread is writing is taken from the cache once it is written.
            lock (cache)
            {
                if (cache.ContainsKey(ck))
                {
                    string pathTemp = cache[ck];

                    // If the cached file was deleted, the page is rendered again. TryAdd then
                    // keeps the existing entry, which holds the same path because getPath depends
                    // only on the index and fixed settings.
                    if (File.Exists(pathTemp))
                    {
                        return pathTemp;
                    }
                }



                // The output folder is created when it is first needed, so a missing folder is not
                // an error.
                if (!Directory.Exists(Folder))
                {
                    Directory.CreateDirectory(Folder);
                }

                string path = ToImage(index);

                cache.TryAdd(ck, path);
                if (cacheNearby)
                {
                    // Queued only after this page's path is known. The neighbours start rendering
                    // once the lock is released.
                    DoCacheNearBy(index);
                }

                return path;
            }
        }
        public virtual void Dispose()
        {
            Source?.Dispose();
        }
    }


}
