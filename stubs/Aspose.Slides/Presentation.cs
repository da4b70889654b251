// Stand-in for Aspose.Slides, a paid library that no registry serves here. It reads a .pptx package
// for what 004_VZOfficeSDK asks of it: the number of slides and the slide size (in points). It does
// not render slides: a thumbnail is a blank white image of slide size times the scales. What it
// cannot read throws PptUnsupportedFormatException (not a zip package) or PptReadException.

using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Xml;
using System.Xml.Linq;

namespace Aspose.Slides
{
    public class Presentation : IDisposable
    {
        private const double EmuPerPoint = 12700;

        public Presentation(string path)
        {
            using (FileStream stream = File.OpenRead(path))
            {
                Read(stream);
            }
        }

        public Presentation(Stream stream)
        {
            Read(stream);
        }

        public IReadOnlyList<ISlide> Slides { get; private set; }

        private void Read(Stream stream)
        {
            ZipArchive package;
            try
            {
                package = new ZipArchive(stream, ZipArchiveMode.Read, true);
            }
            catch (InvalidDataException e)
            {
                // Aspose.Slides also opens .ppt and .odp files. This stub rejects anything that is
                // not a zip package.
                throw new PptUnsupportedFormatException("Not a .pptx package.", e);
            }
            using (package)
            {
                try
                {
                    // The package's relationships name the presentation part (ppt/presentation.xml).
                    XElement main = Load(package, "_rels/.rels").Elements().FirstOrDefault(r => ((string)r.Attribute("Type") ?? "").EndsWith("/officeDocument"));
                    XElement presentation = Load(package, ((string)main?.Attribute("Target") ?? "").TrimStart('/'));
                    XElement size = presentation.Elements().FirstOrDefault(e => e.Name.LocalName == "sldSz");
                    if (size == null || size.Attribute("cx") == null || size.Attribute("cy") == null)
                    {
                        throw new PptReadException("The presentation has no slide size.");
                    }
                    SizeF slideSize = new SizeF((float)((long)size.Attribute("cx") / EmuPerPoint), (float)((long)size.Attribute("cy") / EmuPerPoint));
                    XElement list = presentation.Elements().FirstOrDefault(e => e.Name.LocalName == "sldIdLst");
                    int count = list == null ? 0 : list.Elements().Count(e => e.Name.LocalName == "sldId");
                    Slides = Enumerable.Range(0, count).Select(i => (ISlide)new Slide(slideSize)).ToList();
                }
                catch (Exception e) when (e is XmlException || e is FormatException)
                {
                    throw new PptReadException("The presentation can't be read.", e);
                }
            }
        }

        private static XElement Load(ZipArchive package, string name)
        {
            ZipArchiveEntry entry = package.GetEntry(name);
            if (entry == null)
            {
                throw new PptReadException("The package has no part " + name + ".");
            }
            using (Stream part = entry.Open())
            {
                return XDocument.Load(part).Root;
            }
        }

        public void Dispose()
        {
        }

        private class Slide : ISlide
        {
            private readonly SizeF size;

            public Slide(SizeF size)
            {
                this.size = size;
            }

            public Bitmap GetThumbnail(float scaleX, float scaleY)
            {
                // The stub draws no slide content. Aspose.Slides renders the slide into the
                // thumbnail.
                Bitmap image = new Bitmap((int)(size.Width * scaleX), (int)(size.Height * scaleY));
                using (Graphics g = Graphics.FromImage(image))
                {
                    g.Clear(Color.White);
                }
                return image;
            }
        }
    }

    public interface ISlide
    {
        Bitmap GetThumbnail(float scaleX, float scaleY);
    }

    public class PptException : Exception
    {
        public PptException(string message, Exception inner = null) : base(message, inner)
        {
        }
    }

    public class PptReadException : PptException
    {
        public PptReadException(string message, Exception inner = null) : base(message, inner)
        {
        }
    }

    public class PptUnsupportedFormatException : PptException
    {
        public PptUnsupportedFormatException(string message, Exception inner = null) : base(message, inner)
        {
        }
    }

    // Caught by AsposePPTVZOffice; this stand-in never throws them.
    public class PptCorruptFileException : PptException
    {
        public PptCorruptFileException(string message) : base(message)
        {
        }
    }

    public class InvalidPasswordException : PptException
    {
        public InvalidPasswordException(string message) : base(message)
        {
        }
    }

    public class OdpException : PptException
    {
        public OdpException(string message) : base(message)
        {
        }
    }

    public class OOXMLException : PptException
    {
        public OOXMLException(string message) : base(message)
        {
        }
    }
}

namespace Aspose.Slides.Export
{
    // AsposePPTVZOffice.cs names this namespace in a using directive and calls nothing in it.
    internal static class Namespace
    {
    }
}
