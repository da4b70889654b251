/*
 * Converts files through VZOffice converters and checks the page images they write. The
 * constructor gives each test a fresh temporary root and Dispose removes it. Open asks the factory
 * for a converter that writes PNG pages named p{index}.png under Pages. SizeOf and Ink read
 * written pages back to check their size and drawn text. SlowPages replaces rendering with timed
 * dummy writes to observe caching and background writing; CacheKey and DictonaryList are checked
 * directly.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using VZOfficeSDK;
using Xunit;

namespace Program.Tests.OfficeSDK
{
    // Each file goes through VZOfficeFactory as a caller hands it in; pages are written into a
    // temporary folder.
    public class VZOfficeTests : IDisposable
    {
        /// <summary>
        /// The Guid in "N" form keeps the folders of parallel or repeated runs apart.
        /// </summary>
        private readonly string root = Path.Combine(Path.GetTempPath(), "office-" + Guid.NewGuid().ToString("N"));
        private string Pages => Path.Combine(root, "pages");

        public VZOfficeTests()
        {
            Directory.CreateDirectory(root);
        }

        /// <summary>
        /// Recursive, so the written pages are removed with the folder.
        /// </summary>
        public void Dispose() => Directory.Delete(root, true);

        /// <summary>
        /// "p" is the page file prefix, which is why page i is expected at Pages/p{i}.png.
        /// </summary>
        private VZOffice Open(string file) => VZOfficeFactory.GetVZOffice(file, Pages, "p", VZSaveImageFormat.PNG);

        private static Size SizeOf(string image)
        {
            // Image.FromFile holds the file until disposed; the using frees it before the folder
            // is deleted.
            using (Image img = Image.FromFile(image))
            {
                return img.Size;
            }
        }

        // Dark pixels in a rectangle of the image: the drawn text.
        private static int Ink(string image, Rectangle area)
        {
            using (Bitmap bmp = new Bitmap(image))
            {
                int ink = 0;
                // Right and Bottom are exclusive. The area must lie inside the bitmap or GetPixel
                // throws; a pixel counts as ink when its HSL brightness is below 0.5.
                for (int x = area.Left; x < area.Right; x++)
                    for (int y = area.Top; y < area.Bottom; y++)
                        if (bmp.GetPixel(x, y).GetBrightness() < 0.5f)
                            ink++;
                return ink;
            }
        }

        [Fact]
        public void PresentationGivesOneImagePerSlideOfSlideSizeTimesScale()
        {
            using (VZOffice office = Open(OfficeFiles.Pptx(root, 3)))
            {
                // PowerPoint (COM) is absent, so the factory falls through to the Aspose converter.
                Assert.IsType<AsposePPTVZOffice>(office);
                Assert.Equal(3, office.PageCount);
                for (int i = 0; i < 3; i++)
                {
                    string page = office.GetPage(i);
                    Assert.Equal(Path.Combine(Pages, $"p{i}.png"), page);
                    // The deck is 720 by 540 points; with Scale 2 each page would be 1440 by 1080
                    // pixels, and the int casts truncate fractions.
                    Assert.Equal(new Size((int)(720 * office.Scale), (int)(540 * office.Scale)), SizeOf(page));
                }
                // The full paths come back in page order.
                Assert.Equal(Enumerable.Range(0, 3).Select(i => Path.Combine(Pages, $"p{i}.png")), office.GetAllPageFullPath());
            }
        }

        [Fact]
        public void TallSheetIsSplitIntoPagesThatShowTheCellsAndShortOneStaysOnePage()
        {
            // 80 rows of 12.75 points (17 pixels) are 1360 pixels, taller than the 1123 input height;
            // 3 rows are not.
            using (VZOffice office = Open(OfficeFiles.Xlsx(root, 80, 3)))
            {
                // The 80-row sheet takes two pages and the 3-row sheet one.
                Assert.Equal(3, office.PageCount);
                Size first = SizeOf(office.GetPage(0)), second = SizeOf(office.GetPage(1)), shortSheet = SizeOf(office.GetPage(2));
                // The first page of the tall sheet is full height, its second page holds the
                // remainder, and the short sheet's page is smallest.
                Assert.True(first.Height > second.Height && second.Height > shortSheet.Height);
                // The first row's text stands at the top left, the page's right edge is blank.
                Assert.True(Ink(office.GetPage(0), new Rectangle(0, 0, 60, 20)) > 20);
                Assert.Equal(0, Ink(office.GetPage(0), new Rectangle(first.Width - 5, 0, 5, first.Height)));
            }
        }

        [Fact]
        public void ShortCsvStaysOnePageOfRowsAsTallAsTheirText()
        {
            using (VZOffice office = Open(OfficeFiles.Write(root, "short.csv", "Name,Score\nAda,10\nBob,7\n")))
            {
                Assert.Equal(1, office.PageCount);
                string page = office.GetPage(0);
                // The last of the three rows shows its text.
                Size size = SizeOf(page);
                // Left half of the bottom third of the page.
                Assert.True(Ink(page, new Rectangle(0, size.Height * 2 / 3, size.Width / 2, size.Height / 3)) > 20);
                // A row is its text's line (11 points, the workbook's font) and a 2-point margin, less
                // than a third more than the line; pixels taken for points made it a third more.
                using (Font font = new Font("Calibri", 11))
                {
                    // GetHeight(96) is one line in pixels at 96 DPI; three lines times 4/3 times
                    // Scale is the ceiling the page height must stay under.
                    Assert.True(size.Height < 3 * font.GetHeight(96) * 4 / 3 * office.Scale);
                }
            }
        }

        [Fact]
        public void WordDocumentFailsWithEachConvertersCauseWithoutOfficeOrAsposeLicence()
        {
            // The text is not a valid package; one inner exception is expected for each of the
            // three converters tried.
            var e = Assert.Throws<AggregateException>(() => Open(OfficeFiles.Write(root, "letter.docx", "not read")));
            Assert.Equal(3, e.InnerExceptions.Count);
        }

        [Fact]
        public void WorkbookStreamLeavesNoTempCopyWhenExcelIsAbsent()
        {
            // Excel (COM) is absent: the conversion fails after the stream is copied to a temp file.
            string mark = "workbook " + Guid.NewGuid();
            using (MemoryStream stream = new MemoryStream(Encoding.UTF8.GetBytes(mark)))
            {
                // ThrowsAny accepts any exception type the constructor raises.
                Assert.ThrowsAny<Exception>(() => new MSExcelVZOffice(stream, Pages, "p", VZSaveImageFormat.PNG));
            }
            // A leftover copy is a .tmp file whose length and text equal the marker; the marker is
            // ASCII, so its char count equals its UTF-8 byte count. Files that cannot be read
            // count as no match.
            Assert.DoesNotContain(Directory.GetFiles(Path.GetTempPath(), "*.tmp"), f =>
            {
                try { return new FileInfo(f).Length == mark.Length && File.ReadAllText(f) == mark; }
                catch (IOException) { return false; }
            });
        }

        [Fact]
        public void PdfIsStoppedByTheAsposeLicence()
        {
            // This exception comes from a type's failing static initializer, not from reading the
            // file.
            Assert.Throws<TypeInitializationException>(() => Open(OfficeFiles.Write(root, "paper.pdf", "not read")));
        }

        [Fact]
        public void UnknownExtensionIsNotSupported()
        {
            // The file is empty; only its .odt extension is expected to decide the outcome.
            Assert.Throws<NotSupportedException>(() => Open(OfficeFiles.Write(root, "notes.odt", "")));
        }

        [Fact]
        public void PageOutsideTheDocumentThrows()
        {
            using (VZOffice office = Open(OfficeFiles.Pptx(root, 3)))
            {
                // Valid indexes run from 0 to PageCount - 1, so both -1 and PageCount must throw.
                Assert.Throws<IndexOutOfRangeException>(() => office.GetPage(-1));
                Assert.Throws<IndexOutOfRangeException>(() => office.GetPage(office.PageCount));
            }
        }

        [Fact]
        public void CachedPageIsNotWrittenAgainUnlessItsFileIsGone()
        {
            using (VZOffice office = Open(OfficeFiles.Pptx(root, 3)))
            {
                string page = office.GetPage(1);
                DateTime old = new DateTime(2001, 1, 1);
                // Backdating the file shows whether the next GetPage rewrites it.
                File.SetLastWriteTime(page, old);
                Assert.Equal(page, office.GetPage(1));
                Assert.Equal(old, File.GetLastWriteTime(page));

                // After the file is deleted, the same index must give the same path and write the
                // file again.
                File.Delete(page);
                Assert.Equal(page, office.GetPage(1));
                Assert.True(File.Exists(page));
            }
        }

        [Fact]
        public void NearbyPagesAreWrittenInTheBackground()
        {
            using (VZOffice office = Open(OfficeFiles.Pptx(root, 3)))
            {
                // The second argument asks for neighbouring pages; the loop polls up to 100 times
                // at 100 ms, about ten seconds.
                office.GetPage(0, true);
                string[] near = { Path.Combine(Pages, "p1.png"), Path.Combine(Pages, "p2.png") };
                for (int wait = 0; wait < 100 && !near.All(File.Exists); wait++)
                {
                    Thread.Sleep(100);
                }
                Assert.All(near, p => Assert.True(File.Exists(p)));
            }
        }

        // Six pages, each written as a small file after a pause; counts each page's writes, the
        // writes running at once and the finished calls of GetPage(index).
        private class SlowPages : VZOffice
        {
            /// <summary>
            /// One counter per page index, incremented atomically because background and caller
            /// threads may call ToImage together.
            /// </summary>
            public readonly int[] Writes = new int[6];
            /// <summary>
            /// Running counts ToImage calls in progress and MostRunning keeps its peak. The lock on
            /// Writes keeps the read and update of MostRunning from interleaving. Asked counts
            /// finished GetPage calls, including ones that threw.
            /// </summary>
            public int Running, MostRunning, Asked;

            public SlowPages(string folder) : base("slow", folder, "s", VZSaveImageFormat.PNG) { }

            /// <summary>
            /// Six pages, indexes 0 to 5.
            /// </summary>
            protected override void init() => pageCount = 6;

            protected override string ToImage(int index)
            {
                int running = Interlocked.Increment(ref Running);
                lock (Writes) MostRunning = Math.Max(MostRunning, running);
                Interlocked.Increment(ref Writes[index]);
                // The 200 ms pause makes overlapping writes likely if two could run at once.
                Thread.Sleep(200);
                // Writes at the base class path, which the cache checks for existence.
                File.WriteAllText(getPath(index), "page " + index);
                Interlocked.Decrement(ref Running);
                return getPath(index);
            }

            public override string GetPage(int index)
            {
                // finally counts the call even when the base throws.
                try { return base.GetPage(index); }
                finally { Interlocked.Increment(ref Asked); }
            }
        }

        [Fact]
        public void NearbyPagesAreWrittenOneAtATimeAndEachOnce()
        {
            SlowPages office = new SlowPages(Pages);
            // Page 2 sends pages 0, 1, 3 and 4 to the background; page 3 is asked for meanwhile.
            office.GetPage(2, true);
            office.GetPage(3);
            // Polls up to about ten seconds until five GetPage calls have finished.
            for (int wait = 0; wait < 100 && office.Asked < 5; wait++)
            {
                Thread.Sleep(100);
            }
            Assert.Equal(5, office.Asked);
            // A peak of 1 means no two ToImage calls overlapped.
            Assert.Equal(1, office.MostRunning);
            // Pages 0 to 4 are written exactly once; page 5 is not a neighbour of page 2 and is
            // never written.
            Assert.Equal(new[] { 1, 1, 1, 1, 1, 0 }, office.Writes);
        }

        [Fact]
        public void CacheKeysAreEqualByIndexSubIndexAndFormat()
        {
            Assert.Equal(new CacheKey(1, VZSaveImageFormat.PNG), new CacheKey(1, VZSaveImageFormat.PNG));
            Assert.Equal(new CacheKey(1, VZSaveImageFormat.PNG).GetHashCode(), new CacheKey(1, VZSaveImageFormat.PNG).GetHashCode());
            Assert.NotEqual(new CacheKey(1, VZSaveImageFormat.PNG), new CacheKey(1, VZSaveImageFormat.BMP));
            // Sub index 0 is distinct from the two-argument form.
            Assert.NotEqual(new CacheKey(1, VZSaveImageFormat.PNG), new CacheKey(1, 0, VZSaveImageFormat.PNG));
            // The two-argument constructor equals a sub index of -1.
            Assert.Equal(new CacheKey(1, -1, VZSaveImageFormat.PNG), new CacheKey(1, VZSaveImageFormat.PNG));
        }

        [Fact]
        public void DictonaryListKeepsOrderAndLooksUpByKey()
        {
            var list = new DictonaryList<string, int>();
            list.Add("a", 1);
            list.Add("b", 2);
            list.Add("c", 3);
            // A duplicate key throws and leaves the list unchanged, as the next assertion shows.
            Assert.Throws<ArgumentException>(() => list.Add("a", 9));
            Assert.Equal(new[] { 1, 2, 3 }, list.List);

            list.Remove("b");
            Assert.Equal(new[] { 1, 3 }, list.List);
            Assert.Equal(3, list.GetByKey("c"));
            // A removed or missing key yields default(int), 0, instead of throwing.
            Assert.Equal(0, list.GetByKey("b"));
        }
    }
}
