/*
 * Event data holding one page number, set once when constructed.
 */
using System;

namespace VZOfficeSDK
{
    public class OfficeEventArgs : EventArgs
    {
        public int PageNumber { get; private set; }

        public OfficeEventArgs(int pageNumber)
        {
            this.PageNumber = pageNumber;
        }
    }
}
