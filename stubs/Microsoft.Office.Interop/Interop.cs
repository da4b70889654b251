// Stand-in for the Office interop assemblies (Word, PowerPoint and the shared Office core): Office
// is a host program that can't be had here. Types only (interfaces and enums), with the members
// 004_VZOfficeSDK names, so that its Office converters compile. There is no COM here: the code
// asks for the application by ProgID first, which fails, so none of these is ever used.

namespace Microsoft.Office.Core
{
    public enum MsoTriState
    {
        msoFalse,
        msoCTrue
    }
}

namespace Microsoft.Office.Interop.PowerPoint
{
    using Microsoft.Office.Core;

    public interface Application
    {
        Presentations Presentations { get; }

        void Quit();
    }

    public interface Presentations
    {
        Presentation Open(string FileName, MsoTriState ReadOnly, MsoTriState Untitled, MsoTriState WithWindow);
    }

    public interface Presentation
    {
        void SaveAs(string FileName, PpSaveAsFileType FileFormat, MsoTriState Option);

        void Close();
    }

    public enum PpSaveAsFileType
    {
        ppSaveAsPDF
    }
}

namespace Microsoft.Office.Interop.Word
{
    public interface _Application
    {
        Documents Documents { get; }

        void Quit(ref object Option1, ref object Option2, ref object Option3);
    }

    public interface Application : _Application
    {
    }

    public interface Documents
    {
        /// <summary>The file name, then fifteen open options.</summary>
        Document Open(ref object FileName, ref object Option1, ref object Option2, ref object Option3,
            ref object Option4, ref object Option5, ref object Option6, ref object Option7, ref object Option8,
            ref object Option9, ref object Option10, ref object Option11, ref object Option12, ref object Option13,
            ref object Option14, ref object Option15);
    }

    public interface _Document
    {
        void ExportAsFixedFormat(string OutputFileName, WdExportFormat ExportFormat, bool OpenAndRepair,
            WdExportOptimizeFor ExportMarkup, WdExportRange Range, int From, int To, WdExportItem Item,
            bool IncludeDocumentProperties, bool UseIsoMinimumStandard, WdExportCreateBookmarks CreateBookmarks,
            bool PDFAddLetterTags, bool PDFExportIncludeAnnotations, bool UseISO19005_1, ref object Option);

        void Close(ref object Option1, ref object Option2, ref object Option3);
    }

    public interface Document : _Document
    {
    }

    public enum WdExportFormat
    {
        wdExportFormatPDF
    }

    public enum WdExportOptimizeFor
    {
        wdExportOptimizeForPrint
    }

    public enum WdExportRange
    {
        wdExportAllDocument
    }

    public enum WdExportItem
    {
        wdExportDocumentContent
    }

    public enum WdExportCreateBookmarks
    {
        wdExportCreateNoBookmarks
    }
}
