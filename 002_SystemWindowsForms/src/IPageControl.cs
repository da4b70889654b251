/*
 * Defines a paging contract of navigation methods, page size, start index, page count and page
 * index, plus an event carrying the current source.
 */
using System;

namespace System.Windows.Forms
{
    /// <summary>
    /// ComVisible(true) exposes the delegate type to COM, and Serializable marks it serializable.
    /// </summary>
    [Serializable, System.Runtime.InteropServices.ComVisible(true)]
    public delegate void PageControlEventHandler(object currentSource);

    public interface IPageControl
    {
        event PageControlEventHandler ShowSourceChanged;
        int PageSize { get; set; }
        int StartIndex { get; set; }
        void FirstPage();
        void PreviousPage();
        void NextPage();
        void EndPage();
        void Reload();

        int PageCount { get; set; }
        int PageIndex { get; set; }
    }
}
