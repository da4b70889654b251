/*
 * Renders pages of a Word document to image files by driving Word through late-bound COM
 * automation. These overrides plug into the base class: GetMSProgID names the Word ProgID, initMS
 * opens the document and records the page count and page size, and ToImage renders one zero-based
 * page index. ToImage takes each page's enhanced metafile from Word, scales it by Scale and saves
 * it to the path from getPath. DisposeMSObjects closes the document and quits Word.
 */
using System;
using System.Drawing;
using System.IO;

namespace VZOfficeSDK
{
    public class MSWordsVZOffice : MSVZOffice
    {
        /// <summary>
        /// Late-bound Word document opened by initMS. ToImage walks its windows, and
        /// DisposeMSObjects closes and clears it.
        /// </summary>
        private dynamic doc;
        private const string ProID = "Word.Application";
        /// <summary>
        /// Passed by ref for each optional COM parameter so that Word applies its own default for
        /// it.
        /// </summary>
        private object paramMissing = Type.Missing;


        public MSWordsVZOffice(string filePath, string folder, string prefix, VZSaveImageFormat fotmat)
            : base(filePath, folder, prefix, fotmat)
        {
        }

        public MSWordsVZOffice(System.IO.Stream stream, string folder, string prefix, VZSaveImageFormat fotmat) : base(stream, folder, prefix, fotmat) { }

        protected override string GetMSProgID()
        {
            return ProID;
        }

        protected override void initMS(string path)
        {
            application.Visible = false;

            // Only the path is supplied, and every remaining argument is left to Word's defaults.
            // A null result is turned into an exception right below.
            doc = application.Documents.Open(ref path, ref paramMissing, ref paramMissing, ref paramMissing, ref paramMissing, ref paramMissing, ref paramMissing, ref paramMissing, ref paramMissing, ref paramMissing, ref paramMissing, ref paramMissing, ref paramMissing, ref paramMissing, ref paramMissing, ref paramMissing);

            if (doc == null)
            {
                throw new NullReferenceException("doc");
            }

            doc.ShowGrammaticalErrors = false;   //显示语法错误       
            doc.ShowRevisions = false;           //显示修订标记
            doc.ShowSpellingErrors = false;      //显示拼写错误


            dynamic setup = doc.PageSetup;
            if (setup == null)
            {
                throw new NullReferenceException("PageSetup");
            }           
            // Word statistic 2 is stored as the page count. The width and height come from the
            // page setup, in points.
            pageCount = doc.ComputeStatistics(2, false);
            width = setup.PageWidth;
            height = setup.PageHeight;
        }

        protected override string ToImage(int index)
        {
            string path=string.Empty;

            try
            {
                path = getPath(index);

                // Every window and pane is scanned, and pages are numbered from 1 within a pane.
                // Page k matches the zero-based index when k - 1 == index, so index 0 is page 1
                // and index 2 is page 3.
                foreach (var win in doc.Windows)
                {
                    foreach (var pan in win.Panes)
                    {
                        int k = 1;
                        while (k <= pan.Pages.Count)
                        {
                            var enMetaFileBits = pan.Pages[k].EnhMetaFileBits;

                            // for word sometimes attempting to extract metafile bits gets null - ignore them
                            if (enMetaFileBits != null)
                            {
                                try
                                {
                                    if (k - 1 == index)
                                    {
                                        using (var ms = new MemoryStream((byte[])(enMetaFileBits)))
                                        {
                                            using (var image = System.Drawing.Image.FromStream(ms))
                                            {
                                                // At scale 1 the metafile image is saved as is.
                                                // Otherwise it is redrawn at the scaled size,
                                                // truncated toward zero; for example, a width of 816
                                                // with Scale 0.5 gives 408.
                                                if (Scale == 1.0f)
                                                {
                                                    image.Save(path, getOptFormat());

                                                    return path;
                                                }

                                                var newWid = (int)(image.Width * Scale);

                                                var newHig = (int)(image.Height * Scale);

                                                using (var bitmap = new Bitmap(image, new Size(newWid, newHig)))
                                                {
                                                    bitmap.Save(path, getOptFormat());

                                                    return path;
                                                }

                                            }
                                        }
                                    }
                                }  // try
                                catch (Exception ex) 
                                {
                                    // A failure decoding or saving the matched page is only
                                    // traced. The loops go on, and if no other pane yields the
                                    // page, the method ends at the index error below.
                                    System.Diagnostics.Trace.WriteLine(ex.Message);
                                }
                            }  // if

                            k = k + 1;
                        }
                    }
                }

                // Reached when no pane produced the page, including when the index is past the
                // last page.
                throw new Exception(string.Format("Index:{0} error,", index));
            }
            catch
            {
                // Any failure, including the index error above, calls Dispose and then rethrows
                // the original exception unchanged.
                Dispose();
                throw;
            }
        }

        protected override void DisposeMSObjects()
        {
            // The document and the application are closed in separate try blocks, so a failing
            // Close still lets Quit run. Errors from either call are swallowed.
            try
            {
                if (doc != null)
                {
                    doc.Close(Type.Missing, Type.Missing, Type.Missing);

                    // The fields are nulled so that a later call skips objects already released.
                    doc = null;
                }
            }
            catch { }

            try
            {
                if (application != null)
                {
                    application.Quit(ref paramMissing, ref paramMissing, ref paramMissing);

                    application = null;
                }
            }
            catch { }
            
        }

    }

}
