/*
 * Builds minimal Office Open XML packages and plain text files in a test folder and returns their
 * full paths. Pptx and Xlsx each assemble a list of (entry name, XML) pairs and pass it to
 * Package, which writes every pair as one zip entry. Write stores text unchanged for formats that
 * are not zipped. The shared Rels template takes a relationship type in {0} and a target part in
 * {1} through string.Format.
 */
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;

namespace Program.Tests.OfficeSDK
{
    // Writes the small office files the tests convert: packages hold only the parts that are read.
    internal static class OfficeFiles
    {
        /// <summary>
        /// Holds one relationship, always Id rId1; the caller fills only the last segment of the
        /// type URI and the target part.
        /// </summary>
        private const string Rels = "<Relationships xmlns=\"http://schemas.openxmlformats.org/package/2006/relationships\">"
            + "<Relationship Id=\"rId1\" Type=\"http://schemas.openxmlformats.org/officeDocument/2006/relationships/{0}\" Target=\"{1}\"/></Relationships>";

        // A 4:3 deck: 9144000 by 6858000 EMU is 720 by 540 points.
        public static string Pptx(string folder, int slides)
        {
            // Slide ids start at 256, so for slides = 3 this yields ids 256, 257 and 258; zero
            // slides leaves the list empty.
            string ids = string.Concat(Enumerable.Range(0, slides).Select(i => $"<p:sldId id=\"{256 + i}\"/>"));
            return Package(Path.Combine(folder, "deck.pptx"),
                ("_rels/.rels", string.Format(Rels, "officeDocument", "ppt/presentation.xml")),
                ("ppt/presentation.xml", "<p:presentation xmlns:p=\"http://schemas.openxmlformats.org/presentationml/2006/main\">"
                    + $"<p:sldIdLst>{ids}</p:sldIdLst><p:sldSz cx=\"9144000\" cy=\"6858000\"/></p:presentation>"));
        }

        // One sheet a count: rows "Sheet{s} row {n} | n*10" in the default row height.
        public static string Xlsx(string folder, params int[] rows)
        {
            // The workbook and its relationships list one sheet for each entry of rows. Index s
            // gives the sheet name Sheet{s}, sheetId s+1 and relationship rId{s}, so entry s and
            // worksheets/sheet{s}.xml stay paired.
            var parts = new List<(string, string)>
            {
                ("_rels/.rels", string.Format(Rels, "officeDocument", "xl/workbook.xml")),
                ("xl/workbook.xml", "<workbook xmlns=\"http://schemas.openxmlformats.org/spreadsheetml/2006/main\" xmlns:r=\"http://schemas.openxmlformats.org/officeDocument/2006/relationships\"><sheets>"
                    + string.Concat(rows.Select((_, s) => $"<sheet name=\"Sheet{s}\" sheetId=\"{s + 1}\" r:id=\"rId{s}\"/>")) + "</sheets></workbook>"),
                ("xl/_rels/workbook.xml.rels", "<Relationships xmlns=\"http://schemas.openxmlformats.org/package/2006/relationships\">"
                    + string.Concat(rows.Select((_, s) => $"<Relationship Id=\"rId{s}\" Type=\"http://schemas.openxmlformats.org/officeDocument/2006/relationships/worksheet\" Target=\"worksheets/sheet{s}.xml\"/>")) + "</Relationships>"),
            };
            for (int s = 0; s < rows.Length; s++)
            {
                // Rows are numbered from 1. Column A is an inline string and column B a number
                // i*10, so rows[s] = 2 gives "Sheet0 row 1" with 10 and "Sheet0 row 2" with 20. A
                // count of 0 gives an empty sheetData.
                string data = string.Concat(Enumerable.Range(1, rows[s]).Select(i => $"<row r=\"{i}\"><c r=\"A{i}\" t=\"inlineStr\"><is><t>Sheet{s} row {i}</t></is></c><c r=\"B{i}\"><v>{i * 10}</v></c></row>"));
                parts.Add(($"xl/worksheets/sheet{s}.xml", $"<worksheet xmlns=\"http://schemas.openxmlformats.org/spreadsheetml/2006/main\"><sheetData>{data}</sheetData></worksheet>"));
            }
            return Package(Path.Combine(folder, "book.xlsx"), parts.ToArray());
        }

        public static string Write(string folder, string name, string text)
        {
            string path = Path.Combine(folder, name);
            // Overwrites any file of that name.
            File.WriteAllText(path, text);
            return path;
        }

        private static string Package(string path, params (string Name, string Xml)[] parts)
        {
            // Create mode makes a new file, so packaging twice to the same path in one folder
            // fails instead of replacing it.
            using (ZipArchive zip = ZipFile.Open(path, ZipArchiveMode.Create))
            {
                foreach (var part in parts)
                {
                    // Each entry's writer is disposed before the next entry is created, because a
                    // Create-mode archive allows only one open entry stream.
                    using (StreamWriter writer = new StreamWriter(zip.CreateEntry(part.Name).Open()))
                    {
                        writer.Write(part.Xml);
                    }
                }
            }
            // The archive has been disposed, and so finished, before the path is handed back.
            return path;
        }
    }
}
