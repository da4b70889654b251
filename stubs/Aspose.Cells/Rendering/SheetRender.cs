// Stand-in for Aspose.Cells' rendering (see Workbook.cs). A sheet that holds data is one page, as
// large as its columns and rows in pixels (or the desired size set, to which the drawing is
// scaled). A page image is white with each cell's text drawn where the cell stands (a merged area's
// text across the area), saved in the options' image format.

using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;

namespace Aspose.Cells.Rendering
{
    public enum PrintingPageType
    {
        Default
    }

    public class ImageOrPrintOptions
    {
        internal Size DesiredSize { get; private set; }

        public ImageFormat ImageFormat { get; set; } = ImageFormat.Png;

        /// <summary>
        /// In this stub IsCellAutoFit, OnlyArea, PrintingPage, OnePagePerSheet and
        /// AllColumnsInOnePagePerSheet only store their values and nothing reads them, whereas
        /// Aspose.Cells lays out its pages by them.
        /// </summary>
        public bool IsCellAutoFit { get; set; }

        public bool OnlyArea { get; set; }

        public SmoothingMode SmoothingMode { get; set; }

        public PrintingPageType PrintingPage { get; set; }

        public int HorizontalResolution { get; set; } = 96;

        public int VerticalResolution { get; set; } = 96;

        public bool OnePagePerSheet { get; set; }

        public bool AllColumnsInOnePagePerSheet { get; set; }

        public void SetDesiredSize(int width, int height)
        {
            DesiredSize = new Size(width, height);
        }
    }

    public class SheetRender
    {
        private readonly Cells cells;
        private readonly ImageOrPrintOptions options;

        public SheetRender(Worksheet sheet, ImageOrPrintOptions options)
        {
            cells = sheet.Cells;
            this.options = options;
        }

        public int PageCount
        {
            get { return cells.MaxDataRow < 0 ? 0 : 1; }
        }

        public Size GetPageSize(int page)
        {
            CheckPage(page);
            return options.DesiredSize.IsEmpty ? SheetSize() : options.DesiredSize;
        }

        public void ToImage(int page, string path)
        {
            Size size = GetPageSize(page);
            Size sheetSize = SheetSize();
            using (Bitmap image = new Bitmap(size.Width, size.Height))
            {
                using (Graphics g = Graphics.FromImage(image))
                {
                    g.Clear(Color.White);
                    g.SmoothingMode = options.SmoothingMode;
                    g.ScaleTransform((float)size.Width / sheetSize.Width, (float)size.Height / sheetSize.Height);
                    DrawCells(g);
                }
                image.SetResolution(options.HorizontalResolution, options.VerticalResolution);
                image.Save(path, options.ImageFormat);
            }
        }

        private void DrawCells(Graphics g)
        {
            int rows = cells.MaxDataRow + 1, columns = cells.MaxDataColumn + 1;
            float[] top = Offsets(rows, cells.GetRowHeightPixel), left = Offsets(columns, cells.GetColumnWidthPixel);
            for (int row = 0; row < rows; row++)
            {
                for (int column = 0; column < columns; column++)
                {
                    Cell cell = cells.GetCell(row, column);
                    if (cell == null)
                    {
                        continue;
                    }
                    int lastRow = row, lastColumn = column;
                    foreach (CellArea area in cells.MergedCells)
                    {
                        if (area.StartRow == row && area.StartColumn == column)
                        {
                            lastRow = Math.Min(area.EndRow, rows - 1);
                            lastColumn = Math.Min(area.EndColumn, columns - 1);
                        }
                    }
                    RectangleF bounds = RectangleF.FromLTRB(left[column], top[row], left[lastColumn + 1], top[lastRow + 1]);
                    // Only the font's name and size reach the drawing, and the text is always
                    // black; bold, italic, underline and cell colours are not applied, unlike
                    // Aspose.Cells.
                    Font f = cell.GetStyle().Font;
                    using (System.Drawing.Font font = new System.Drawing.Font(f.Name, (float)f.DoubleSize))
                    {
                        g.DrawString(cell.StringValue, font, Brushes.Black, bounds);
                    }
                }
            }
        }

        private static float[] Offsets(int count, Func<int, int> size)
        {
            float[] offsets = new float[count + 1];
            for (int i = 0; i < count; i++)
            {
                offsets[i + 1] = offsets[i] + size(i);
            }
            return offsets;
        }

        private Size SheetSize()
        {
            float[] top = Offsets(cells.MaxDataRow + 1, cells.GetRowHeightPixel), left = Offsets(cells.MaxDataColumn + 1, cells.GetColumnWidthPixel);
            return new Size((int)Math.Ceiling(left[left.Length - 1]), (int)Math.Ceiling(top[top.Length - 1]));
        }

        private void CheckPage(int page)
        {
            if (page < 0 || page >= PageCount)
            {
                throw new ArgumentOutOfRangeException(nameof(page));
            }
        }
    }
}
