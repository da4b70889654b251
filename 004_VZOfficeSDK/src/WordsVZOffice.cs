/*
 * Renders word-processing documents to page images through Aspose.Words. A static constructor sets
 * the Aspose.Words license from a base64 constant, once per process. init, called by the base
 * constructor, loads the document and turns load errors into exceptions with a message. It then
 * sets every section to Legal paper and recomputes the layout, so both the page count and the
 * images follow that size. ToImage saves one page using the format, resolution and scale set on
 * the base class.
 */
using System;
using System.IO;
using Aspose.Words;
using Aspose.Words.Saving;
using Aspose.Words.Drawing;

namespace VZOfficeSDK
{
    public class WordsVZOffice : VZOffice
    {
        private const string Key = "ASPOSE_WORDS_LICENSE_BASE64";
        
        /// <summary>
        /// Static, so the stream the license was read from stays referenced for the life of the
        /// process.
        /// </summary>
        private static Stream lstream;

        private Document doc;
        static WordsVZOffice()
        {
            lstream = new MemoryStream(Convert.FromBase64String(Key));
            License lic = new License();
            lic.SetLicense(lstream);
        }

        public WordsVZOffice(Stream stream, string folder, string prefix, VZSaveImageFormat fotmat) : base(stream, folder, prefix, fotmat)
        {
        }

        public WordsVZOffice(string filePath, string folder, string prefix, VZSaveImageFormat fotmat) : base(filePath, folder, prefix, fotmat)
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
                    doc = new Document(FilePath);
                }
            }
            catch (IncorrectPasswordException er)
            {
                throw new Exception("该文档已加密", er);
            }
            catch (UnsupportedFileFormatException er)
            {
                throw new Exception("无法识别或不支持该文档格式", er);
            }
            catch (FileCorruptedException er)
            {
                throw new Exception("该文档似乎已损坏，无法加载", er);
            }
            catch (NotSupportedException er)
            {
                throw new Exception("该流不支持阅读或查找", er);
            }
            catch(ObjectDisposedException er)
            {
                // Passes through unwrapped rather than getting a message.
                throw er;
            }
            catch(Exception er)
            {
                // Any failure not matched above is wrapped with a general message.
                throw new Exception("该文档存在问题", er);
            }

            if (doc == null)
            {
                throw new NullReferenceException("doc");
            }

            foreach (Section s in doc)
            {
                // Changing the paper size changes pagination. That is why the layout is rebuilt
                // before PageCount is read.
                s.PageSetup.PaperSize = PaperSize.Legal;
            }

            doc.UpdatePageLayout();

            pageCount = doc.PageCount;
        }

        protected override string ToImage(int index)
        {

            ImageSaveOptions iso = null;

            switch (Format)
            {
                case VZSaveImageFormat.PNG:
                    iso = new ImageSaveOptions(SaveFormat.Png);
                    break;
                case VZSaveImageFormat.BMP:
                    iso = new ImageSaveOptions(SaveFormat.Bmp);
                    break;
                case VZSaveImageFormat.JPEG:
                    iso = new ImageSaveOptions(SaveFormat.Jpeg);
                    break;
                default:
                    throw new NotSupportedException(Ext);
            }


            // PageIndex is 0-based, so the index from GetPage is used as it is, unlike the PDF
            // converter.
            iso.PageIndex = index;
            iso.Resolution = Resoultion;
            iso.Scale = Scale;
            // Requests the slower, higher-quality rendering mode.
            iso.UseHighQualityRendering = true;

            string path = getPath(index);

            // With a single page selected, one image file is written at path.
            doc.Save(path, iso);


            return path;
        }
    }
}
