// Stand-in for Aspose.Pdf, a paid library that no registry serves here: types only, with the
// members 004_VZOfficeSDK names. License.SetLicense always refuses, and nothing else does any work:
// PDFVZOffice sets its licence first, so none of the other members is ever reached.

using System;
using System.IO;

namespace Aspose.Pdf
{
    public class License
    {
        public void SetLicense(Stream stream)
        {
            throw new InvalidOperationException("Aspose.Pdf stand-in: no licence is accepted.");
        }
    }

    public class Document : IDisposable
    {
        public Document(string fileName)
        {
            throw StandIn.NotHere();
        }

        public Document(Stream stream)
        {
            throw StandIn.NotHere();
        }

        public PageCollection Pages
        {
            get { throw StandIn.NotHere(); }
        }

        public void Dispose()
        {
        }
    }

    public class PageCollection
    {
        public int Count
        {
            get { throw StandIn.NotHere(); }
        }

        /// <summary>Pages are numbered from 1.</summary>
        public Page this[int number]
        {
            get { throw StandIn.NotHere(); }
        }
    }

    public class Page
    {
    }

    internal static class StandIn
    {
        public static Exception NotHere()
        {
            return new NotSupportedException("Aspose.Pdf stand-in: types only, documents are not read.");
        }
    }
}

namespace Aspose.Pdf.Devices
{
    public class Resolution
    {
        /// <summary>
        /// The stub drops the value. In Aspose.Pdf it sets the resolution at which the image
        /// devices render a page.
        /// </summary>
        public Resolution(int value)
        {
        }
    }

    public abstract class ImageDevice
    {
        public void Process(Page page, string outputFileName)
        {
            throw StandIn.NotHere();
        }
    }

    public class PngDevice : ImageDevice
    {
        public PngDevice(Resolution resolution)
        {
        }
    }

    public class BmpDevice : ImageDevice
    {
        public BmpDevice(Resolution resolution)
        {
        }
    }

    public class JpegDevice : ImageDevice
    {
        public JpegDevice(Resolution resolution)
        {
        }
    }
}

namespace Aspose.Pdf.Exceptions
{
    public class PdfException : Exception
    {
    }

    public class InvalidPasswordException : PdfException
    {
    }

    public class EmptyValueException : PdfException
    {
    }

    public class FontNotFoundException : PdfException
    {
    }

    public class IncorrectFontUsageException : PdfException
    {
    }

    public class InvalidCgmFileFormatException : PdfException
    {
    }

    public class InvalidFormTypeOperationException : PdfException
    {
    }

    public class InvalidPdfFileFormatException : PdfException
    {
    }

    public class InvalidFileFormatException : PdfException
    {
    }

    public class InvalidValueFormatException : PdfException
    {
    }

    public class UnsupportedFontTypeException : PdfException
    {
    }
}
