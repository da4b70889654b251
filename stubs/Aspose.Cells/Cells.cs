// Stand-in for Aspose.Cells (see Workbook.cs): a sheet's cells, row heights, column widths and
// merged areas. Only cells that hold text exist. As in the real library, row heights are in points
// and column widths in characters; the pixel getters give them in pixels at 96 dpi.

using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Aspose.Cells
{
    public class Cells
    {
        private const double StandardHeight = 15;
        private const double StandardWidth = 8.43;

        private Dictionary<(int Row, int Column), Cell> cells = new Dictionary<(int Row, int Column), Cell>();
        private Dictionary<int, double> rowHeights = new Dictionary<int, double>();
        private readonly Dictionary<int, double> columnWidths = new Dictionary<int, double>();

        /// <summary>The merged areas, as CellArea values.</summary>
        public ArrayList MergedCells { get; } = new ArrayList();

        public int MaxDataRow
        {
            get { return cells.Count == 0 ? -1 : cells.Keys.Max(k => k.Row); }
        }

        public int MaxDataColumn
        {
            get { return cells.Count == 0 ? -1 : cells.Keys.Max(k => k.Column); }
        }

        /// <summary>Cells hold nothing but text here, so this is MaxDataColumn.</summary>
        public int MaxColumn
        {
            get { return MaxDataColumn; }
        }

        public Cell GetCell(int row, int column)
        {
            cells.TryGetValue((row, column), out Cell cell);
            return cell;
        }

        internal void PutValue(int row, int column, string text)
        {
            cells[(row, column)] = new Cell(text);
        }

        public double GetRowHeight(int row)
        {
            return rowHeights.TryGetValue(row, out double height) ? height : StandardHeight;
        }

        public void SetRowHeight(int row, double height)
        {
            rowHeights[row] = height;
        }

        public int GetRowHeightPixel(int row)
        {
            return (int)Math.Round(GetRowHeight(row) * 96 / 72);
        }

        public double GetColumnWidth(int column)
        {
            return columnWidths.TryGetValue(column, out double width) ? width : StandardWidth;
        }

        /// <summary>Excel's widths count characters of 7 pixels, plus 5 pixels of margin.</summary>
        public int GetColumnWidthPixel(int column)
        {
            return (int)Math.Round(GetColumnWidth(column) * 7 + 5);
        }

        internal void SetColumnWidth(int column, double width)
        {
            columnWidths[column] = width;
        }

        /// <summary>
        /// Replaces columns from destinationColumn on with the source's columns (cells and widths);
        /// the rows take the source's row heights.
        /// </summary>
        public void CopyColumns(Cells source, int sourceColumn, int destinationColumn, int columnCount)
        {
            for (int i = 0; i < columnCount; i++)
            {
                int from = sourceColumn + i, to = destinationColumn + i;
                foreach (var key in cells.Keys.Where(k => k.Column == to).ToList())
                {
                    cells.Remove(key);
                }
                foreach (var pair in source.cells.Where(p => p.Key.Column == from))
                {
                    cells[(pair.Key.Row, to)] = new Cell(pair.Value.StringValue);
                }
                columnWidths[to] = source.GetColumnWidth(from);
            }
            foreach (var pair in source.rowHeights)
            {
                rowHeights[pair.Key] = pair.Value;
            }
        }

        /// <summary>Removes the rows and moves the rows below them up.</summary>
        public void DeleteRows(int row, int rowCount)
        {
            cells = cells.Where(p => p.Key.Row < row || p.Key.Row >= row + rowCount)
                .ToDictionary(p => (p.Key.Row < row ? p.Key.Row : p.Key.Row - rowCount, p.Key.Column), p => p.Value);
            rowHeights = rowHeights.Where(p => p.Key < row || p.Key >= row + rowCount)
                .ToDictionary(p => p.Key < row ? p.Key : p.Key - rowCount, p => p.Value);
        }
    }

    public class Cell
    {
        private readonly Style style = new Style();

        internal Cell(string text)
        {
            StringValue = text;
        }

        public string StringValue { get; }

        public Style GetStyle()
        {
            return style;
        }
    }

    public class Style
    {
        public Font Font { get; } = new Font();
    }

    /// <summary>ExcelDataReader gives no fonts: every cell has the workbook's default, Calibri 11.</summary>
    public class Font
    {
        public string Name { get; } = "Calibri";

        public double DoubleSize { get; } = 11;

        public bool IsBold { get; }

        public bool IsItalic { get; }

        public FontUnderlineType Underline { get; } = FontUnderlineType.None;

        public bool IsStrikeout { get; }
    }

    public enum FontUnderlineType
    {
        None
    }

    public struct CellArea
    {
        public int StartRow;
        public int EndRow;
        public int StartColumn;
        public int EndColumn;
    }
}
