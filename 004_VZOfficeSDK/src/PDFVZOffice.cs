/*
 * Renders PDF pages to image files through Aspose.Pdf. A static constructor sets the Aspose.Pdf
 * license from a base64 constant, once per process and before any instance exists. init runs from
 * the base constructor. It opens the document from the stream or the path, turns Aspose.Pdf load
 * errors into exceptions with a message, and sets pageCount. ToImage picks a PNG, BMP or JPEG
 * device at Resoultion and writes one page at the path from getPath. Dispose releases the document
 * and then the base class's stream.
 */
using System;
using System.IO;
using Aspose.Pdf;
using Aspose.Pdf.Devices;
using Aspose.Pdf.Exceptions;

namespace VZOfficeSDK
{
    public class PDFVZOffice : VZOffice
    {
        /// <summary>
        /// Loaded by init during base construction and protected, so subclasses can read the opened
        /// document.
        /// </summary>
        protected Document doc;
        private const string PDFKey = "ASPOSE_PDF_LICENSE_BASE64";

        /// <summary>
        /// Kept in a static field, so the stream the license was read from stays referenced for the
        /// life of the process.
        /// </summary>
        private static Stream pdfLicStream = null;
        static PDFVZOffice()
        {
            pdfLicStream = new MemoryStream(Convert.FromBase64String(PDFKey));
            License lic = new License();
            lic.SetLicense(pdfLicStream);
        }

        public PDFVZOffice(string filePath, string folder, string prefix, VZSaveImageFormat format, bool deleteWhenDispose = false) : base(filePath, folder, prefix, format)
        {
        }

        public PDFVZOffice(Stream stream, string folder, string prefix, VZSaveImageFormat format) : base(stream, folder, prefix, format)
        {
        }

        protected override void init()
        {
            try
            {
                if (IsFromStream)
                {
                    doc = new Document(Source);
                }
                else
                {
                    // Only the path case is checked for existence. A stream is handed straight to
                    // Document.
                    if (!File.Exists(FilePath))
                    {
                        throw new FileNotFoundException(FilePath);
                    }

                    doc = new Document(FilePath);

                }

            }
            catch (InvalidPasswordException er)
            {
                // Each Aspose.Pdf error becomes a plain Exception whose message names the cause,
                // with the original kept as InnerException.
                throw new Exception("用户提供无效密码时", er);
            }
            catch (EmptyValueException er)
            {
                throw new Exception("所需值不存在时", er);
            }
            catch (FontNotFoundException er)
            {
                throw new Exception("找不到字体", er);
            }
            catch (IncorrectFontUsageException er)
            {
                throw new Exception("字体使用不正确", er);
            }
            catch (InvalidCgmFileFormatException er)
            {
                throw new Exception("Cgm文件无效", er);
            }
            catch (InvalidFormTypeOperationException er)
            {
                throw new Exception("表单类型的操作无效", er);
            }
            catch (InvalidPdfFileFormatException er)
            {
                throw new Exception("pdf文件无效", er);
            }
            catch (InvalidFileFormatException er)
            {
                throw new Exception("文件无效", er);
            }
            catch (InvalidValueFormatException er)
            {
                throw new Exception("请求的值格式不正确", er);
            }
            catch (UnsupportedFontTypeException er)
            {
                throw new Exception("不支持文字类型", er);
            }
            catch (PdfException er)
            {
                throw new Exception("执行PDF应用程序期间发生错误", er);
            }
            catch (Exception er)
            {
                // Other failures, such as the FileNotFoundException above, are rethrown without a
                // message.
                throw er;
            }

            if(doc == null)
            {
                throw new NullReferenceException("doc");
            }
            // GetOrAddCache bounds page indexes by this count.
            pageCount = doc.Pages.Count;
        }

        protected override string ToImage(int index)
        {
            ImageDevice id = null;
            string fpath = getPath(index);
            // Resolution is in dots per inch and defaults to 160 on the base class.
            var res = new Resolution(Resoultion);
            switch (Format)
            {
                case VZSaveImageFormat.PNG:
                    id = new PngDevice(res);
                    break;
                case VZSaveImageFormat.BMP:
                    id = new BmpDevice(res);
                    break;
                case VZSaveImageFormat.JPEG:
                    id = new JpegDevice(res);
                    break;
                default:
                    // An unknown format fails before any file is written. The message is the
                    // format in extension form.
                    throw new NotSupportedException(Ext);
            }

            // Aspose.Pdf numbers pages from 1, while callers use 0-based indexes, so index 0
            // renders Pages[1].
            id.Process(doc.Pages[index + 1], fpath);


            return fpath;
        }

        public override void Dispose()
        {
            doc?.Dispose();
            // Disposes the document first, then lets the base class dispose the source stream.
            base.Dispose();
        }
    }
}
