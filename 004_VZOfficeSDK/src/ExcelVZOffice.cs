/*
 * Renders an Excel workbook into one image per printed page, loading it through Aspose.Cells from
 * a stream or from a file copied into memory. init loads the workbook, cuts over-tall sheets into
 * shorter child sheets when no sheet has merged cells, raises row heights to fit measured text and
 * sums every sheet's page count into pageCount. ToImage then maps a global page index onto a sheet
 * and a page within it, rendering through SheetRender objects cached per sheet. wb, ms and srDict
 * are shared between these steps, so init must run before ToImage, and the cache assumes wb no
 * longer changes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Drawing;
using Aspose.Cells;
using Aspose.Cells.Rendering;
using System.Drawing.Drawing2D;
using System.Timers;
using System.Drawing.Imaging;
using System.Collections;

namespace VZOfficeSDK
{
    public class ExcelVZOffice : VZOffice
    {
        private MemoryStream ms;
        private Workbook wb;
        /// <summary>
        /// Maps the integer value of a CellsException's Code to a readable message; init rethrows
        /// exceptions with unknown codes unchanged.
        /// </summary>
        private static readonly Dictionary<int, string> ExceptionDict = new Dictionary<int, string>();
        static ExcelVZOffice()
        {
            ExceptionDict.Add(0, "无效的图表设置");
            ExceptionDict.Add(1, "无效的数据类型设置");
            ExceptionDict.Add(2, "无效的数据验证设置");
            ExceptionDict.Add(3, "无效的数据验证设置");
            ExceptionDict.Add(4, "无效的文件格式");
            ExceptionDict.Add(5, "无效的公式");
            ExceptionDict.Add(6, "无效数据");
            ExceptionDict.Add(7, "无效的运算子");
            ExceptionDict.Add(8, "密码错误");
            ExceptionDict.Add(9, "与许可证相关的错误");
            ExceptionDict.Add(10, "超出MS Excel限制错误");
            ExceptionDict.Add(11, "无效的页面设置设置");
            ExceptionDict.Add(12, "无效的数据透视表设置");
            ExceptionDict.Add(13, "无效的图形对象设置");
            ExceptionDict.Add(14, "无效的迷你图对象设置");
            ExceptionDict.Add(15, "无效的工作表名称");
            ExceptionDict.Add(16, "无效的工作表类型");
            ExceptionDict.Add(17, "无效的工作表类型");
            ExceptionDict.Add(18, "该文件无效");
            ExceptionDict.Add(19, "不支持的功能");
            ExceptionDict.Add(20, "不支持的功能");
            ExceptionDict.Add(21, "文件包含一些未公开的信息");
        }
        /// <summary>
        /// Page limits in pixels: InputWidth decides whether all columns go on one page, and
        /// InputHeight is the summed row height at which a sheet is split.
        /// </summary>
        public int InputWidth { get; private set; } = 794;
        public int InputHeight { get; private set; } = 1123;

        public ExcelVZOffice(string filePath, string folder, string prefix, VZSaveImageFormat format) : base(filePath, folder, prefix, format)
        { }
        public ExcelVZOffice(Stream stream, string folder, string prefix, VZSaveImageFormat format) : base(stream, folder, prefix, format)
        { }

        public ExcelVZOffice(string filePath, string folder, string prefix, VZSaveImageFormat format, int inputWidth, int inputHeight) :
            this(filePath, folder, prefix, format)
        {
            // Math.Max lets a caller only enlarge the defaults: passing 600 and 1500 gives 794 and
            // 1500.
            InputWidth = Math.Max(InputWidth, inputWidth);
            InputHeight = Math.Max(InputHeight, inputHeight);
        }

        protected override void init()
        {
            try
            {
                if (IsFromStream)
                {
                    wb = new Workbook(Source);
                }
                else
                {
                    if (!File.Exists(FilePath))
                    {
                        throw new FileNotFoundException(FilePath);
                    }
                    //使用内存流，这样文件就不会被锁住
                    using (FileStream fs = new FileStream(FilePath, FileMode.Open, FileAccess.Read))
                    {
                        // ms is kept in a field and disposed in Dispose, not by this using block,
                        // which only closes the file.
                        ms = new MemoryStream();
                        fs.CopyTo(ms);
                        ms.Position = 0;
                        wb = new Workbook(ms);
                    }
                }
            }
            catch (CellsException css)
            {
                // A known code becomes an Exception with the mapped message and the Aspose error
                // as InnerException; any other code is rethrown as it is.
                int code = (int)(css.Code);
                if (ExceptionDict.ContainsKey(code))
                {
                    throw new Exception(ExceptionDict[code], css);
                }
                throw css;
            }
            catch (Exception ex)
            {
                throw ex;
            }
            if (wb == null)
            {
                throw new NullReferenceException(nameof(wb));
            }
            CellsHelper.FontDir = Environment.GetFolderPath(Environment.SpecialFolder.Fonts);
            // Splitting happens only when no sheet has a merged cell and at least one sheet is
            // taller than InputHeight; then every sheet, short ones too, is copied into nWb, so
            // sheet indices after this point refer to child sheets.
            if (!hasMerge(wb))
            {
                if (canSplit(wb))
                {
                    Workbook nWb = new Workbook();
                    for (int i = 0; i < wb.Worksheets.Count; i++)
                    {
                        Worksheet sheet = wb.Worksheets[i];
                        splitSheet(sheet, nWb);
                    }
                    // CopyTheme carries the source theme over, and replacing wb makes all later
                    // steps, rendering included, work on the split workbook.
                    nWb.CopyTheme(wb);
                    wb = nWb;
                }
            }

            //先重算下每行的高度 用来计算大小
            for (int i = 0; i < wb.Worksheets.Count; i++)
            {
                // Heights are raised only after the split, so the split decision and the cut
                // points used the original row heights.
                calcFontHeight(wb.Worksheets[i]);
            }
            pageCount = 0; //这里要计算每个sheet的页数之和

            for (int i = 0; i < wb.Worksheets.Count; i++)
            {
                // These renders only count pages and are not stored; ToImage builds its own into
                // srDict.
                SheetRender sr = createSheetRender(i);
                pageCount += sr.PageCount;
            }
        }
        /// <summary>
        /// Returns on the first sheet with any merged area.
        /// </summary>
        private bool hasMerge(Workbook wb)
        {
            foreach (Worksheet sheet in wb.Worksheets)
            {
                if (sheet.Cells.MergedCells.Count > 0)
                {
                    return true;
                }
            }
            return false;
        }
        private bool canSplit(Workbook wb)
        {
            foreach (Worksheet sheet in wb.Worksheets)
            {
                // One sheet whose summed pixel row height exceeds the limit is enough.
                if (getSheetHeight(sheet) > InputHeight)
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// One entry per source row: the child sheet it lands in, its row in the source sheet and
        /// its row in that child sheet.
        /// </summary>
        private struct RowMapping
        {
            public int childSheetIndex;
            public int srcIndex;
            public int dstIndex;
        }
        /// <summary>
        /// Cuts a sheet into child sheets whose summed row heights stay under InputHeight. Every
        /// child gets all columns copied and then loses the rows outside its range. A sheet's rows
        /// start in newWb's sheet 0 while it is empty, else in a new sheet, so each call writes
        /// child sheets of its own.
        /// </summary>
        private void splitSheet(Worksheet sheet, Workbook newWb)
        {
            double curHeight = 0;
            Cells cells = sheet.Cells;
            int rowCount = cells.MaxDataRow + 1;
            int columnCount = cells.MaxDataColumn + 1;
            Worksheet childSheet = newWb.Worksheets[0];
            List<RowMapping> seList = new List<RowMapping>();
            RowMapping se = new RowMapping() { childSheetIndex = childSheet.Cells.MaxDataRow < 0 ? 0 : newWb.Worksheets.Add() };
            int idx = 0;
            for (int i = 0; i < rowCount; i++)
            {
                curHeight += cells.GetRowHeightPixel(i);
                // A row that crosses the limit starts the next sheet and counts toward it. With
                // InputHeight 1123 and rows 20 high, rows 0 to 55 sum to 1120, row 56 brings it to
                // 1140 and opens a new sheet at dstIndex 0, whose sum starts at 20.
                if (curHeight >= InputHeight)
                {
                    curHeight = cells.GetRowHeightPixel(i);
                    se.childSheetIndex = newWb.Worksheets.Add();
                    idx = 0;
                }
                se.srcIndex = i;
                se.dstIndex = idx;
                seList.Add(se);
                idx++;
            }
            // Each group is one child sheet; its smallest and largest dstIndex lead back to the
            // first and last source rows it must keep.
            var group = seList.GroupBy(k => k.childSheetIndex);
            foreach (var g in group)
            {
                int childSheetIndex = g.Key;
                int dstStartIndex = g.Min(s => s.dstIndex);
                int dstEndIndex = g.Max(s => s.dstIndex);
                //拿到srodStartIndex
                int srcStartIndex = g.Where(s => s.dstIndex == dstStartIndex).First().srcIndex;
                //拿到srcEndIndex
                int srcEndIndex = g.Where(s => s.dstIndex == dstEndIndex).First().srcIndex;
                // The child receives every column of the whole source sheet, so the unwanted rows
                // are removed afterwards.
                newWb.Worksheets[childSheetIndex].Cells.CopyColumns(sheet.Cells, 0, 0, sheet.Cells.MaxColumn + 1);
                int maxRow = newWb.Worksheets[childSheetIndex].Cells.MaxDataRow + 1;
                // Rows after the range go first, because deleting the leading rows first would
                // shift srcEndIndex. Example: a child keeping source rows 56 to 111 of a 150-row
                // sheet deletes 38 rows from 112, then 56 rows from 0, leaving 56 rows at 0 to 55.
                int count = maxRow - srcEndIndex - 1;
                if (count > 0)
                {
                    newWb.Worksheets[childSheetIndex].Cells.DeleteRows(srcEndIndex + 1, count);
                }
                count = srcStartIndex;
                if (count > 0)
                {
                    newWb.Worksheets[childSheetIndex].Cells.DeleteRows(0, count);
                }
            }
        }
        /// <summary>
        /// Splits each merged area of the source sheet into one area per child sheet it spans,
        /// keyed by child sheet index, using the row mappings produced by a split.
        /// </summary>
        private Dictionary<int, List<CellArea>> convertMergeCells(Worksheet sheet, List<RowMapping> seList)
        {

            Dictionary<int, List<CellArea>> dict = new Dictionary<int, List<CellArea>>();

            Cells cells = sheet.Cells;
            ArrayList mergeList = cells.MergedCells;
            Action<int, CellArea> addMergeCell = (index, area) =>
            {
                if (!dict.ContainsKey(index))
                {
                    dict.Add(index, new List<CellArea>());
                }
                dict[index].Add(area);
            };
            foreach (CellArea ca in mergeList)
            {
                int startRow = ca.StartRow, endRow = ca.EndRow;
                // First throws if a merged row has no mapping, so seList must cover every row of
                // each area.
                RowMapping startCell = seList.Where(se => se.srcIndex == startRow).First();
                RowMapping endCell = seList.Where(se => se.srcIndex == endRow).First();
                bool isFirst = true;
                for (int i = startCell.childSheetIndex; i <= endCell.childSheetIndex; i++)
                {
                    var nCa = Copy(ca);
                    int sr = 0, er = 0;
                    if (isFirst) //如果是第一次，首行为startRow,尾行为max（se.srcIndex==i)
                    {
                        sr = startRow;
                        er = seList.Where(se => se.childSheetIndex == i).Max(v => v.dstIndex);
                        isFirst = false;
                    }
                    else //如果不是第一次,首行为0
                    {
                        sr = 0;
                        // In the child holding the area's last row, the piece ends at that row's
                        // dstIndex; a child in between is covered to its last row.
                        if (endCell.childSheetIndex == i)
                        {
                            er = seList.Where(se => se.srcIndex == endRow).First().dstIndex;
                        }
                        else
                        {
                            er = seList.Where(se => se.childSheetIndex == i).Max(v => v.dstIndex);
                        }
                    }
                    nCa.StartRow = sr;
                    nCa.EndRow = er;
                    Console.WriteLine(nCa);
                    addMergeCell(i, nCa);
                }
            }

            return dict;
        }

        /// <summary>
        /// Builds a new CellArea with the same four bounds, so the caller can change its rows and
        /// leave ca as it was.
        /// </summary>
        private CellArea Copy(CellArea ca)
        {
            return new CellArea()
            {
                StartRow = ca.StartRow,
                EndRow = ca.EndRow,
                StartColumn = ca.StartColumn,
                EndColumn = ca.EndColumn
            };
        }
        /// <summary>
        /// Sums pixel heights of rows 0 to MaxDataRow; an empty sheet has MaxDataRow -1 and a
        /// height of 0.
        /// </summary>
        private double getSheetHeight(Worksheet sheet)
        {
            double height = 0;
            int rowCount = sheet.Cells.MaxDataRow + 1;
            for (int i = 0; i < rowCount; i++)
            {
                height += sheet.Cells.GetRowHeightPixel(i);
            }
            return height;
        }
        /// <summary>
        /// Column counterpart of getSheetHeight, compared with InputWidth in createSheetRender.
        /// </summary>
        private double getSheetWidth(Worksheet sheet)
        {
            double width = 0;
            int cellCount = sheet.Cells.MaxDataColumn + 1;
            for (int i = 0; i < cellCount; i++)
            {
                width += sheet.Cells.GetColumnWidthPixel(i);
            }
            return width;
        }
        /// <summary>
        /// Raises each row to fit its tallest text and never lowers a row. Each non-null cell's
        /// font becomes a GDI font and its StringValue is measured in points; a measured 15 points
        /// plus the margin of 2 gives 17, so a row of 15 points becomes 17.
        /// </summary>
        private void calcFontHeight(Worksheet sheet)
        {
            Cells cells = sheet.Cells;
            int rowCount = cells.MaxDataRow + 1;
            int columnCount = cells.MaxDataColumn + 1;
            for (int i = 0; i < rowCount; i++)
            {
                float maxHeight = 0;
                for (int j = 0; j < columnCount; j++)
                {
                    Cell cell = cells.GetCell(i, j); //内存中实际上只存有值的单元格，所以会有空值，需要跳过
                    if (cell != null)
                    {
                        Aspose.Cells.Font cellFont = cell.GetStyle().Font;
                        System.Drawing.Font font = getFont(cellFont);
                        string txt = cell.StringValue;
                        if (!string.IsNullOrEmpty(txt))
                        {
                            SizeF sf = getTextSize(txt, font);
                            float nH = sf.Height + 2;//+2其实不通用，为了防止在windows下没有问题，但在linux下问题，所以预留区域
                            if (nH > maxHeight)
                            {
                                maxHeight = nH;
                            }
                        }
                        // The font is created before the text check, so it is disposed here for
                        // empty cells too.
                        font.Dispose();
                    }
                }
                double height = cells.GetRowHeight(i);
                if (maxHeight > height)
                {
                    cells.SetRowHeight(i, maxHeight);
                }
            }
        }
        private SizeF getTextSize(string text, System.Drawing.Font f)
        {
            // A screen Graphics measures in that screen's pixels; the size is given in points, the
            // unit of row heights, whatever the screen's DPI.
            using (Graphics g = Graphics.FromHwnd(IntPtr.Zero))
            {
                SizeF sizef = g.MeasureString(text, f);
                // Example: text 20 pixels tall at 96 DPI gives 20 * 72 / 96 = 15 points.
                return new SizeF(sizef.Width * 72 / g.DpiX, sizef.Height * 72 / g.DpiY);
            }
        }
        /// <summary>
        /// Only one style is applied, chosen in the order bold, italic, underline, strikeout, so
        /// bold italic text is measured as bold.
        /// </summary>
        private System.Drawing.Font getFont(Aspose.Cells.Font f)
        {
            return new System.Drawing.Font(f.Name, (float)f.DoubleSize, ((f.IsBold ? System.Drawing.FontStyle.Bold :
                   (f.IsItalic ? FontStyle.Italic :
                   (f.Underline != FontUnderlineType.None) ? FontStyle.Underline :
                   (f.IsStrikeout ? FontStyle.Strikeout : FontStyle.Regular)))));
        }
        /// <summary>
        /// Renders in two passes: the first SheetRender gives page 0's size, which is multiplied by
        /// Scale and set as the desired size for a second render that is returned. A sheet with no
        /// pages keeps the first render.
        /// </summary>
        private SheetRender createSheetRender(int i)
        {
            Worksheet sheet = wb.Worksheets[i];
            double width = getSheetWidth(sheet);
            ImageOrPrintOptions iop = new ImageOrPrintOptions();
            iop.ImageFormat = getOptFormat();
            iop.IsCellAutoFit = false;
            iop.OnlyArea = true;
            iop.SmoothingMode = SmoothingMode.HighQuality;
            iop.PrintingPage = PrintingPageType.Default;
            iop.HorizontalResolution = Resoultion;
            iop.VerticalResolution = Resoultion;
            iop.OnePagePerSheet = false;
            // A sheet narrower than InputWidth keeps all columns on one page width; wider sheets
            // break across pages by column.
            if (width < InputWidth)
            {
                iop.AllColumnsInOnePagePerSheet = true;
            }
            else
            {
                iop.AllColumnsInOnePagePerSheet = false;
            }
            SheetRender sr = new SheetRender(sheet, iop);
            if (sr.PageCount > 0)
            {
                Size size = sr.GetPageSize(0);
                // Example: with Scale 2, a page of 800 by 1100 asks for 1600 by 2200; the int cast
                // drops any fraction.
                iop.SetDesiredSize((int)(size.Width * Scale), (int)(size.Height * Scale));
                sr = new SheetRender(sheet, iop);
            }
            return sr;
        }
        /// <summary>
        /// Renders per sheet index, built on first use by ToImage and reused for later pages.
        /// </summary>
        private Dictionary<int, SheetRender> srDict = new Dictionary<int, SheetRender>();
        /// <summary>
        /// Walks sheets in order, counting pages until the running count equals index. With three
        /// pages in sheet 0 and two in sheet 1, index 4 is page 1 of sheet 1; an index at or past
        /// the total throws IndexOutOfRangeException. Earlier sheets are rendered into the cache
        /// along the way.
        /// </summary>
        protected override string ToImage(int index)
        {
            int pagesCounted = 0;
            SheetRender sr = null;
            for (int sheetIndex = 0; sheetIndex < wb.Worksheets.Count; sheetIndex++)
            {
                if (!srDict.ContainsKey(sheetIndex))
                {
                    sr = createSheetRender(sheetIndex);
                    srDict.Add(sheetIndex, sr);
                }
                else
                {
                    sr = srDict[sheetIndex];
                }
                for (int j = 0; j < sr.PageCount; j++)
                {
                    if (index == pagesCounted)
                    {
                        // The page is written to the path getPath gives for the global index, and
                        // that path is returned.
                        string path = getPath(index);
                        sr.ToImage(j, path);
                        return path;
                    }
                    pagesCounted++;
                }
            }
            throw new IndexOutOfRangeException(nameof(index));
        }

        public override void Dispose()
        {
            base.Dispose();
            // ms is null when the workbook came from a stream, hence the null-conditional call.
            ms?.Dispose();
        }
    }
}
