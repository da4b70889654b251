/*
 * Renders presentation slides to image files through Aspose.Slides. The base constructor calls
 * init. init opens the presentation from the stream or the path, turns Aspose.Slides load errors
 * into exceptions with a message, and sets pageCount to the slide count. ToImage renders one slide
 * as a thumbnail at Scale and saves it at the path from getPath, in the format chosen by
 * getOptFormat. Dispose releases the presentation.
 */
using System;
using Aspose.Slides;
using System.IO;
using Aspose.Slides.Export;
using PptPresentation = Aspose.Slides.Presentation;
using System.Drawing;

namespace VZOfficeSDK
{
    public class AsposePPTVZOffice : VZOffice, IDisposable
    {

        /// <summary>
        /// The opened presentation, set by init while the base constructor runs.
        /// </summary>
        private PptPresentation p;

        public AsposePPTVZOffice(string filePath, string folder, string prefix, VZSaveImageFormat format) : base(filePath, folder, prefix, format)
        {
        }

        public AsposePPTVZOffice(Stream stream, string folder, string prefix, VZSaveImageFormat format) : base(stream, folder, prefix, format)
        {
        }


        protected override void init()
        {
            try
            {
                // A stream given to the constructor takes precedence. The file's existence is
                // checked only when no stream was given.
                if (IsFromStream)
                {
                    p = new PptPresentation(Source);
                }
                else
                {

                    if (!File.Exists(FilePath))
                    {
                        throw new FileNotFoundException(FilePath);
                    }

                    string ext = Path.GetExtension(FilePath).ToLower();

                    p = new PptPresentation(FilePath);


                }

            }
            catch (InvalidPasswordException er)
            {
                // Each Aspose.Slides error becomes a plain Exception whose message names the
                // cause, and the original is kept as InnerException so callers can still inspect
                // it.
                throw new Exception("密码错误", er);
            }
            catch (PptCorruptFileException er)
            {

                throw new Exception("演示文稿文件可能损坏", er);
            }
            catch (OdpException er)
            {
                throw new Exception("标准的内部异常类型", er);
            }
            catch (OOXMLException er)
            {
                throw new Exception("Office Open XML文件格式有关的标准内部异常", er);
            }
            catch (PptUnsupportedFormatException er)
            {
                throw new Exception("不支持演示文稿文件格式", er);
            }
            catch (PptReadException er)
            {
                throw new Exception("演示文稿读取错误", er);
            }
            catch (PptException er)
            {
                throw new Exception("标准的内部异常类型", er);
            }
            catch (Exception er)
            {
                // Other failures, including the FileNotFoundException thrown above, are rethrown
                // without a message.
                throw er;
            }

            if (p == null)
            {
                throw new NullReferenceException("p");
            }

            // PageCount reads this value, and GetOrAddCache uses it to bound the slide index.
            pageCount = p.Slides.Count;
        }

        protected override string ToImage(int index)
        {
            string path = getPath(index);

            if (p != null)
            {
                ISlide s = p.Slides[index];
                // The same Scale is applied to width and height, so a value of 1.2 enlarges both
                // by 20 percent. The image is disposed once it is saved.
                using (Image img = s.GetThumbnail(Scale, Scale))
                {
                    img.Save(path, getOptFormat());
                }

                return path;
            }
            throw new Exception("The Presentation is null");
        }

        public override void Dispose()
        {
            if(p != null)
            {
                p.Dispose();
            }
        }
    }
}
