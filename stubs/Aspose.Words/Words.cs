// Stand-in for Aspose.Words, a paid library that no registry serves here: types only, with the
// members 004_VZOfficeSDK names. License.SetLicense always refuses, and nothing else does any work:
// WordsVZOffice sets its licence first, so none of the other members is ever reached.

using System;
using System.Collections;
using System.IO;

namespace Aspose.Words
{
    public class License
    {
        public void SetLicense(Stream stream)
        {
            throw new InvalidOperationException("Aspose.Words stand-in: no licence is accepted.");
        }
    }

    public class Document
    {
        public Document(string fileName)
        {
            throw StandIn.NotHere();
        }

        public Document(Stream stream)
        {
            throw StandIn.NotHere();
        }

        public int PageCount
        {
            get { throw StandIn.NotHere(); }
        }

        public IEnumerator GetEnumerator()
        {
            throw StandIn.NotHere();
        }

        public void UpdatePageLayout()
        {
            throw StandIn.NotHere();
        }

        public void Save(string fileName, Saving.ImageSaveOptions saveOptions)
        {
            throw StandIn.NotHere();
        }
    }

    public class Section
    {
        public PageSetup PageSetup { get; } = new PageSetup();
    }

    public class PageSetup
    {
        public Drawing.PaperSize PaperSize { get; set; }
    }

    public enum SaveFormat
    {
        Png,
        Bmp,
        Jpeg
    }

    public class IncorrectPasswordException : Exception
    {
    }

    public class UnsupportedFileFormatException : Exception
    {
    }

    public class FileCorruptedException : Exception
    {
    }

    internal static class StandIn
    {
        public static Exception NotHere()
        {
            return new NotSupportedException("Aspose.Words stand-in: types only, documents are not read.");
        }
    }
}

namespace Aspose.Words.Drawing
{
    public enum PaperSize
    {
        Legal
    }
}

namespace Aspose.Words.Saving
{
    public class ImageSaveOptions
    {
        /// <summary>
        /// The stub drops the format. Aspose.Words keeps it as the options' SaveFormat.
        /// </summary>
        public ImageSaveOptions(SaveFormat saveFormat)
        {
        }

        public int PageIndex { get; set; }

        public float Resolution { get; set; }

        public float Scale { get; set; }

        public bool UseHighQualityRendering { get; set; }
    }
}
