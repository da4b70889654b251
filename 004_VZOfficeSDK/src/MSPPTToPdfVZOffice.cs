/*
 * Converts PowerPoint and Word files to PDF through Office COM automation and hands the PDF bytes
 * to PDFVZOffice. MSPPTToPdfVZOffice's path constructor runs MSUtils.ConvertPowerPointToPDF before
 * the base constructor; its stream constructor passes the stream on unchanged. Both MSUtils
 * methods follow the same order. Each checks that the source exists and that the Office ProgID is
 * registered, then starts the application and opens the file. Each exports into a new GUID-named
 * temp folder, locates the output file, and copies it into a MemoryStream. In finally, each closes
 * the document, quits the application, deletes the output file and forces garbage collection.
 */
using Microsoft.Office.Core;
using Microsoft.Office.Interop.PowerPoint;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;

namespace VZOfficeSDK
{
    public class MSPPTToPdfVZOffice : PDFVZOffice
    {
        /// <summary>
        /// The stream goes to the base with no conversion, so it must already hold content the base
        /// accepts.
        /// </summary>
        public MSPPTToPdfVZOffice(Stream stream, string folder, string prefix, VZSaveImageFormat format)  : base(stream, folder, prefix, format)
        {}
        public MSPPTToPdfVZOffice(string filePath, string folder, string prefix, VZSaveImageFormat format)
            : base(MSUtils.ConvertPowerPointToPDF(filePath), folder, prefix, format)
        { }

    }

    /// <summary>
    /// Each method starts and quits its own Office instance, so calls share no COM state.
    /// </summary>
    internal static class MSUtils
    {
        public static MemoryStream ConvertPowerPointToPDF(string srcPath)
        {
            // This is set only after the PDF file has been located, so finally deletes nothing if
            // conversion fails earlier.
            var fromPath = "";
            if (string.IsNullOrEmpty(srcPath) || !System.IO.File.Exists(srcPath))
            {
                throw (new Exception("请检查来源地址"));
            }
            // This checks only that PowerPoint is registered; the instance itself is created from
            // the CLSID below.
            Type t = Type.GetTypeFromProgID("PowerPoint.Application");
            if (t == null)
            {
                throw new NotSupportedException("不支持MS PowerPoint转换");
            }
            Microsoft.Office.Interop.PowerPoint.Application pptApp = null;
            Presentation pptPre = null;
            try
            {
                // The result is cast to the typed interop interface, so later calls are
                // early-bound, unlike the dynamic calls in the Excel converter.
                pptApp = ((Microsoft.Office.Interop.PowerPoint.Application)Activator.CreateInstance(
                          Marshal.GetTypeFromCLSID(new Guid("91493441-5A91-11CF-8700-00AA0060263B"))));
                Presentations ppts = pptApp.Presentations;
                // Opens the presentation read-only, not as untitled, and without a window.
                pptPre = ppts.Open(srcPath, MsoTriState.msoCTrue,
                    MsoTriState.msoFalse, MsoTriState.msoFalse);
                if (pptPre == null)
                {
                    throw new Exception("打开文件失败");
                }
                // A fresh GUID folder means any file found in it after SaveAs came from this
                // export.
                var di = System.IO.Path.Combine(System.IO.Path.GetTempPath(), Guid.NewGuid().ToString());
                if (!Directory.Exists(di))
                    Directory.CreateDirectory(di);
                var topdf = System.IO.Path.Combine(di, "t"); //设置导出文件路径时会自动添加扩展名，所以这里无需增加pdf后缀
                pptPre.SaveAs(topdf, PpSaveAsFileType.ppSaveAsPDF, MsoTriState.msoCTrue);
                // With no files, the export produced nothing and an exception is thrown; with
                // exactly one file, that file is taken as the PDF.
                var files = System.IO.Directory.EnumerateFiles(di).ToList();
                if (files.Count == 0)
                {
                    throw (new Exception("转换失败"));
                }
                else if (files.Count == 1)
                {
                    topdf = files.First();
                }
                else
                {
                    foreach (var item in files)
                    {
                        if (item.IndexOf("t") == 0)
                        {
                            topdf = item;
                            break;
                        }
                    }
                }
                fromPath = topdf;
                // The using closes the file handle when the return leaves the block, before the
                // outer finally tries to delete the file.
                using (var fs = new FileStream(topdf, FileMode.Open, FileAccess.Read))
                {
                    var ms = new MemoryStream();
                    fs.CopyTo(ms);
                    return ms;
                }

            }
            catch
            {
                throw;
            }
            finally
            {
                // Each cleanup step has its own try, so a failing Close still lets Quit and the
                // file delete run.
                try
                {
                    if (pptPre != null)
                    {
                        pptPre.Close();
                        pptPre = null;
                    }
                }
                catch { }
                try
                {
                    if (pptApp != null)
                    {
                        pptApp.Quit();
                        pptApp = null;
                    }
                }
                catch { }
                if (!string.IsNullOrEmpty(fromPath) && System.IO.File.Exists(fromPath))
                {
                    try
                    {
                        System.IO.File.Delete(fromPath);
                    }
                    catch { }
                }
                // The two collect-and-finalize rounds release leftover wrappers, such as the
                // Presentations collection, which is never closed explicitly.
                GC.Collect();
                GC.WaitForPendingFinalizers();
                GC.Collect();
                GC.WaitForPendingFinalizers();
            }
        }

        /// <summary>
        /// Follows the same steps as the PowerPoint method, except that the temp folder is created
        /// before Word starts.
        /// </summary>
        public static MemoryStream ConvertWordsToPDF(string srcPath)
        {
            if (string.IsNullOrEmpty(srcPath) || !System.IO.File.Exists(srcPath))
            {
                throw (new Exception("请检查来源地址"));
            }
            Type t = Type.GetTypeFromProgID("Word.Application");
            if (t == null)
            {
                throw new NotSupportedException("不支持MS Words转换");
            }
            Microsoft.Office.Interop.Word.Application wordApp = null;
            Microsoft.Office.Interop.Word.Document wordDoc = null;
            // The Word interop takes optional parameters as ref object, so one Missing value is
            // passed by reference for each of them.
            var m = Type.Missing;
            // The folder and target are set before the try, so finally can test topdf even if Word
            // fails to start.
            var di = System.IO.Path.Combine(System.IO.Path.GetTempPath(), Guid.NewGuid().ToString());
            var topdf = System.IO.Path.Combine(di, "t"); //设置导出文件路径时会自动添加扩展名，所以这里无需增加pdf后缀
            if (!Directory.Exists(di))
                Directory.CreateDirectory(di);
            try
            {
                wordApp = ((Microsoft.Office.Interop.Word.Application)Activator.CreateInstance(
                          Marshal.GetTypeFromCLSID(new Guid("000209FF-0000-0000-C000-000000000046"))));
                if (true)
                {
                    var filePath = srcPath;
                    object filenames = filePath;
                    var filename = topdf;
                    var FileFormat = Microsoft.Office.Interop.Word.WdExportFormat.wdExportFormatPDF;
                    var OpenAndRepair = false;
                    var ExportMarkup = Microsoft.Office.Interop.Word.WdExportOptimizeFor.wdExportOptimizeForPrint;
                    var ExportAllPages = Microsoft.Office.Interop.Word.WdExportRange.wdExportAllDocument;
                    var CreateBookmarks = 0;
                    var ExportItem = Microsoft.Office.Interop.Word.WdExportItem.wdExportDocumentContent;
                    var IncludeDocumentProperties = true;
                    var UseIsoMinimumStandard = true;
                    var CreateBookmarksinPDF = Microsoft.Office.Interop.Word.WdExportCreateBookmarks.wdExportCreateNoBookmarks;
                    var PDFAddLetterTags = true;
                    var PDFExportIncludeAnnotations = true;
                    var UseISO19005_1 = false;
                    wordDoc = wordApp.Documents.Open(ref filenames, ref m, ref m, ref m, ref m, ref m,
                        ref m, ref m, ref m, ref m, ref m, ref m, ref m, ref m, ref m, ref m);
                    if (wordDoc != null)
                    {
                        // Exports the whole document content as a PDF optimized for print, without
                        // bookmarks, to the extensionless target.
                        wordDoc.ExportAsFixedFormat(filename, FileFormat, OpenAndRepair, ExportMarkup, ExportAllPages,
                         CreateBookmarks, CreateBookmarks, ExportItem, IncludeDocumentProperties, UseIsoMinimumStandard, CreateBookmarksinPDF,
                         PDFAddLetterTags, PDFExportIncludeAnnotations, UseISO19005_1, ref m);
                        // The file is located the same way as in the PowerPoint method.
                        var files = System.IO.Directory.EnumerateFiles(di).ToList();
                        if (files.Count == 0)
                        {
                            throw (new Exception("转换失败"));
                        }
                        else if (files.Count == 1)
                        {
                            topdf = files.First();
                        }
                        else
                        {
                            foreach (var item in files)
                            {
                                if (item.IndexOf("t") == 0)
                                {
                                    topdf = item;
                                    break;
                                }
                            }
                        }
                        using (var fs = new FileStream(topdf, FileMode.Open, FileAccess.Read))
                        {
                            var ms = new MemoryStream();
                            fs.CopyTo(ms);
                            return ms;
                        }
                    }
                    // This is reached only when Documents.Open returned null.
                    throw (new Exception("打开文件失败"));
                }
            }
            catch
            {
                throw;
            }
            finally
            {
                try
                {
                    // The casts to _Document and _Application select the Close and Quit methods,
                    // whose names clash with events on the combined interop types.
                    if (wordDoc != null)
                    {
                        ((Microsoft.Office.Interop.Word._Document)wordDoc).Close(ref m, ref m, ref m);
                        wordDoc = null;
                    }
                }
                catch { }

                try
                {
                    if (wordApp != null)
                    {
                        ((Microsoft.Office.Interop.Word._Application)wordApp).Quit(ref m, ref m, ref m);
                        wordApp = null;
                    }
                }
                catch { }

                // On success topdf holds the located PDF; if a step failed before that, it still
                // holds the planned extensionless path.
                if (!string.IsNullOrEmpty(topdf) && System.IO.File.Exists(topdf))
                {
                    try
                    {
                        System.IO.File.Delete(topdf);
                    }
                    catch { }
                }
                // Forces collection of the Word COM wrappers, as in the PowerPoint method.
                GC.Collect();
                GC.WaitForPendingFinalizers();
                GC.Collect();
                GC.WaitForPendingFinalizers();
            }
        }
    }

 
}
