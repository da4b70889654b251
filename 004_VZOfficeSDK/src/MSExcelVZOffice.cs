/*
 * Converts an Excel workbook to PDF through Excel's COM automation, so that the PDFVZOffice base
 * receives PDF content instead of a spreadsheet. Both constructors run a static ConvertToPDF
 * before the base constructor runs. The path constructor passes the path of the exported PDF. The
 * stream constructor passes a memory stream holding the PDF bytes. The stream overload writes its
 * input to a temp file, calls the path overload, reads the PDF back into memory and deletes both
 * files. The path overload starts Excel late-bound from its ProgID, exports the workbook, and
 * closes Excel in finally.
 */
using Microsoft.CSharp.RuntimeBinder;
using System;
using System.IO;

namespace VZOfficeSDK
{
    public class MSExcelVZOffice : PDFVZOffice
    {
        /// <summary>
        /// GetTypeFromProgID returns null when this ProgID is not registered, and the path overload
        /// then throws NotSupportedException.
        /// </summary>
        const string ProID = "Excel.Application";
        /// <summary>
        /// The base receives the temp path of the exported PDF; nothing in this class deletes that
        /// file afterwards.
        /// </summary>
        public MSExcelVZOffice(string filePath, string folder, string prefix, VZSaveImageFormat fotmat)
        : base(ConvertToPDF(filePath), folder, prefix, fotmat, true)
        { }
        /// <summary>
        /// The base receives a memory stream, so the temp files made during conversion are already
        /// deleted by the time it runs.
        /// </summary>
        public MSExcelVZOffice(Stream stream, string folder, string prefix, VZSaveImageFormat fotmat)
        : base(ConvertToPDF(stream), folder, prefix, fotmat)
        { }

        /// <summary>
        /// Office opens workbooks only from a path, so the stream is first copied to a uniquely
        /// named temp file. The exported PDF is read back into memory; its file and the temp file
        /// are deleted in finally even when the copy or export throws.
        /// </summary>
        static Stream ConvertToPDF(Stream excelStream)
        {
            // Both paths start out assigned so the finally block can test them even when a step
            // throws before they are set.
            string pdfPath = "";
            string tempPath = "";
            if (excelStream == null)
            {
                // A null stream is rejected before any temp file is created.
                throw new Exception("excelStream");
            }
            try
            {
                // FileMode.CreateNew throws if a file with this GUID-based name already exists,
                // rather than overwriting it.
                tempPath = System.IO.Path.Combine(System.IO.Path.GetTempPath(), Guid.NewGuid().ToString().Replace("-", "") + ".tmp");
                using (System.IO.FileStream fileStream = new FileStream(tempPath, FileMode.CreateNew, FileAccess.Write))
                {
                    excelStream.CopyTo(fileStream);
                }
                // Calls the string overload, which returns the path of the PDF it wrote to the
                // temp folder.
                pdfPath = ConvertToPDF(tempPath);
                // This stream is not disposed here, because it is returned to the caller.
                System.IO.MemoryStream mStream = new System.IO.MemoryStream();
                using (System.IO.FileStream fsTemp = new System.IO.FileStream(pdfPath, FileMode.Open, FileAccess.Read))
                {
                    fsTemp.CopyTo(mStream);
                }
                return mStream;
            }
            catch
            {
                throw;
            }
            finally
            {
                // This also runs on success, since the PDF bytes are already in memory. Delete
                // errors are swallowed so they cannot replace the return value or the original
                // exception.
                if (File.Exists(pdfPath))
                {
                    try
                    {
                        File.Delete(pdfPath);
                    }
                    catch { }
                }
                if (File.Exists(tempPath))
                {
                    try
                    {
                        File.Delete(tempPath);
                    }
                    catch { }
                }
            }
        }

        /// <summary>
        /// Works through dynamic late-bound calls and returns the PDF's path, leaving the caller to
        /// delete that file.
        /// </summary>
        static string ConvertToPDF(string excelPath)
        {
            dynamic application = null;
            dynamic workbook = null;
            Type objExcel = Type.GetTypeFromProgID(ProID);
            if (objExcel == null)
            {
                throw new NotSupportedException("不支持Excel.Application转换");
            }
            application = Activator.CreateInstance(objExcel);
            if (application == null)
            {
                throw new Exception("application");
            }
            // Type.Missing fills each optional COM parameter so Excel uses its default value.
            object m = Type.Missing;
            try
            {
                workbook = application.Workbooks.Open(excelPath, m, m, m, m, m, m, m, m, m, m, m, m, m, m);
                // The name has no extension; the returned path appends ".pdf", relying on the
                // export to add that extension.
                var fileName = System.IO.Path.Combine(System.IO.Path.GetTempPath(), Guid.NewGuid().ToString().Replace("-", ""));
                workbook.ExportAsFixedFormat(0, fileName, 0, true, false, m, m, m, m);
                return fileName + ".pdf";
            }
            catch
            {
                throw;
            }
            finally
            {
                // Close(false) closes the workbook without saving changes, then Quit ends the
                // Excel instance started by CreateInstance.
                if (workbook != null)
                {
                    try
                    {
                        workbook.Close(false, m, m);
                    }
                    catch { }
                    workbook = null;
                }
                if (application != null)
                {
                    try
                    {
                        application.Quit();
                    }
                    catch { }
                    application = null;
                }
                // The first collection queues finalizers for the COM wrappers, and the second
                // frees objects those finalizers released, so no references keep Excel alive.
                GC.Collect();
                GC.WaitForPendingFinalizers();
                GC.Collect();
                GC.WaitForPendingFinalizers();
            }
        }
    }
}
