/*
 * Converts PowerPoint slides to image files by driving the PowerPoint application through
 * late-bound COM calls. init starts the application, opens the presentation from the given path or
 * from a temporary copy of the input stream, and records the slide count and slide size. ToImage
 * then exports one slide at a time at that size times Scale. Both methods call Dispose on any
 * failure before rethrowing, so the instance cannot be used after an error.
 */
using Microsoft.Office.Core;
using System;
using System.IO;
using System.Runtime.InteropServices;

namespace VZOfficeSDK
{
    public class MSPPTVZOffice : VZOffice, IDisposable
    {
        private dynamic p = null;
        private dynamic application = null;
        private float slideWidth;
        private float slideHeight;
        private string tmpPath;

        public MSPPTVZOffice(string filePath, string folder, string prefix, VZSaveImageFormat fotmat)
            : base(filePath, folder, prefix, fotmat)
        {

        }
        public MSPPTVZOffice(Stream stream, string folder, string prefix, VZSaveImageFormat fotmat)
            : base(stream, folder, prefix, fotmat)
        {

        }

        protected override void init()
        {
            try
            {
                var type = Type.GetTypeFromProgID("PowerPoint.Application");
                if (type == null)
                {
                    throw new NotSupportedException("不支持MS PowerPoint转换");
                }
                string path = "";
                if (IsFromStream)
                {
                    tmpPath = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString().Replace("-", "") + ".tmp");
                    // The using block closes the temporary file before PowerPoint opens it, so
                    // this process no longer holds it.
                    using (FileStream fs = new FileStream(tmpPath, FileMode.Create, FileAccess.Write))
                    {
                        this.Source.CopyTo(fs);
                    }
                    path = tmpPath;
                }
                else
                {
                    path = FilePath;
                }

                if (!File.Exists(path))
                {
                    throw new FileNotFoundException(path);
                }
                application = Activator.CreateInstance(type);
                dynamic presentations = application.Presentations;

                // Opens read-only, not as an untitled copy, and without a window.
                p = presentations.Open(path, MsoTriState.msoCTrue, MsoTriState.msoFalse, MsoTriState.msoFalse);

                if (p == null)
                {
                    throw new NullReferenceException("p");
                }

                pageCount = p.Slides.Count;

                dynamic slideSize = p.PageSetup;
                if (slideSize == null)
                {
                    throw new NullReferenceException("PageSetup");
                }
                // Slide size is in points and is kept for ToImage; for example, 720 by 540 with a
                // Scale of 2 exports at 1440 by 1080 pixels.
                this.slideWidth = (float)slideSize.SlideWidth;
                this.slideHeight = (float)slideSize.SlideHeight;
            }
            catch
            {
                Dispose();
                throw;
            }
        }

        protected override String ToImage(int index)
        {

            var path = getPath(index);
            if (p != null)
            {
                try
                {
                    int i = 0;
                    // The counter is zero-based while the Slides collection is walked in order; an
                    // index that is negative or not below the slide count finds no match and
                    // reaches the exception.
                    foreach (dynamic slide in p.Slides)
                    {
                        if (i == index)
                        {
                            // The format name, upper-cased, is the export filter name; the casts
                            // drop any fractional pixels.
                            slide.Export(path, Format.ToString().ToUpper(), (long)(this.slideWidth * Scale), (long)(this.slideHeight * Scale));
                            return path;
                        }
                        ++i;
                    }
                    throw new Exception(string.Format("Index:{0} error,", index));
                }
                catch
                {
                    Dispose();
                    throw;
                }
            }
            else
            {
                throw new Exception("The Presentation is null");
            }
        }

        public override void Dispose()
        {
            base.Dispose();

            // Each release step has its own try block so one failure does not skip the others, and
            // the fields are set to null so a second call does nothing.
            try
            {
                if (p != null)
                {
                    p.Close();
                    p = null;
                }
            }
            catch { }

            try
            {
                if (application != null)
                {
                    application.Quit();
                    application = null;
                }
            }
            catch { }

            // The temporary copy exists only for stream input and is deleted after Close, once
            // PowerPoint has let go of it.
            if (!string.IsNullOrEmpty(tmpPath) && File.Exists(tmpPath))
            {
                try
                {
                    File.Delete(tmpPath);
                }
                catch { }
            }

            // Running collection and finalizers twice lets unreferenced COM wrappers release their
            // references to the PowerPoint process.
            GC.Collect();
            GC.WaitForPendingFinalizers();
            GC.Collect();
            GC.WaitForPendingFinalizers();
        }
    }
}
