// Stand-in for Aspose.Cells, a paid library that no registry serves here, with the members that
// 004_VZOfficeSDK calls. A workbook is read through the served ExcelDataReader package: .xls, .xlsx
// and .xlsb, and any other content as comma-separated text. It keeps each cell's text, the row
// heights (points) and column widths (characters) as the file gives them, and the merged areas.

using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using ExcelDataReader;
using ExcelDataReader.Exceptions;

namespace Aspose.Cells
{
    public class Workbook
    {
        public Workbook()
        {
            Worksheets.Add();
        }

        public Workbook(Stream stream)
        {
            try
            {
                using (IExcelDataReader reader = IsPackageOrCompoundFile(stream)
                    ? ExcelReaderFactory.CreateReader(stream, new ExcelReaderConfiguration { LeaveOpen = true })
                    : ExcelReaderFactory.CreateCsvReader(stream, new ExcelReaderConfiguration { LeaveOpen = true }))
                {
                    do
                    {
                        Read(reader, Worksheets[Worksheets.Add()].Cells);
                    }
                    while (reader.NextResult());
                }
            }
            catch (ExcelDataReader.Exceptions.InvalidPasswordException e)
            {
                throw new CellsException(ExceptionType.IncorrectPassword, e.Message, e);
            }
            catch (ExcelReaderException e)
            {
                throw new CellsException(ExceptionType.FileFormat, e.Message, e);
            }
        }

        public WorksheetCollection Worksheets { get; } = new WorksheetCollection();

        /// <summary>The stand-in reads no theme: every cell keeps the default font.</summary>
        public void CopyTheme(Workbook source)
        {
        }

        private static bool IsPackageOrCompoundFile(Stream stream)
        {
            byte[] head = new byte[4];
            long start = stream.Position;
            int read = stream.Read(head, 0, head.Length);
            stream.Position = start;
            bool zip = read == 4 && head[0] == 0x50 && head[1] == 0x4B && head[2] == 3 && head[3] == 4;
            bool compound = read == 4 && head[0] == 0xD0 && head[1] == 0xCF && head[2] == 0x11 && head[3] == 0xE0;
            return zip || compound;
        }

        private static void Read(IExcelDataReader reader, Cells cells)
        {
            int row = 0;
            while (reader.Read())
            {
                cells.SetRowHeight(row, reader.RowHeight);
                for (int column = 0; column < reader.FieldCount; column++)
                {
                    string text = Convert.ToString(reader.GetValue(column), CultureInfo.CurrentCulture);
                    if (!string.IsNullOrEmpty(text))
                    {
                        cells.PutValue(row, column, text);
                    }
                }
                row++;
            }
            for (int column = 0; column < reader.FieldCount; column++)
            {
                cells.SetColumnWidth(column, reader.GetColumnWidth(column));
            }
            foreach (CellRange range in reader.MergeCells ?? new CellRange[0])
            {
                cells.MergedCells.Add(new CellArea { StartRow = range.FromRow, EndRow = range.ToRow, StartColumn = range.FromColumn, EndColumn = range.ToColumn });
            }
        }
    }

    public class WorksheetCollection : IEnumerable
    {
        private readonly List<Worksheet> sheets = new List<Worksheet>();

        public int Count
        {
            get { return sheets.Count; }
        }

        public Worksheet this[int index]
        {
            get { return sheets[index]; }
        }

        /// <summary>Adds an empty sheet and returns its index.</summary>
        public int Add()
        {
            sheets.Add(new Worksheet());
            return sheets.Count - 1;
        }

        public IEnumerator GetEnumerator()
        {
            return sheets.GetEnumerator();
        }
    }

    public class Worksheet
    {
        public Cells Cells { get; } = new Cells();
    }

    public enum ExceptionType
    {
        FileFormat = 4,
        IncorrectPassword = 8
    }

    public class CellsException : Exception
    {
        public CellsException(ExceptionType code, string message, Exception inner) : base(message, inner)
        {
            Code = code;
        }

        public ExceptionType Code { get; }
    }

    public static class CellsHelper
    {
        /// <summary>Where fonts are looked for; System.Drawing finds the machine's fonts itself.</summary>
        public static string FontDir { get; set; }
    }
}
