/*
 * Sends text to another window with WM_COPYDATA, copying it as UTF-8 into unmanaged memory that
 * lives only for the SendMessage call.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace NortaRix
{
    /// <summary>
    /// Calls into user32.
    /// </summary>
    public static class WindowsApi
    {
        public const int WM_COPYDATA = 0x004A;

        [StructLayout(LayoutKind.Sequential)]
        public struct COPYDATASTRUCT
        {
            public IntPtr dwData;
            /// <summary>
            /// The number of bytes at lpData, here counting the trailing zero byte.
            /// </summary>
            public int cbData;
            public IntPtr lpData;
        }

        [DllImport("user32.dll", EntryPoint = "SendMessageW")]
        private static extern IntPtr SendMessage(IntPtr hWnd, int msg, IntPtr wParam, ref COPYDATASTRUCT lParam);

        /// <summary>
        /// Sends the text to the window as WM_COPYDATA: UTF-8 bytes ending in a zero byte.
        /// </summary>
        public static IntPtr SendCopyDataStruct(IntPtr hwnd, string text)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(text ?? string.Empty);
            // One byte more than the text, for the zero terminator: "abc" takes 4 bytes.
            IntPtr data = Marshal.AllocHGlobal(bytes.Length + 1);
            try
            {
                Marshal.Copy(bytes, 0, data, bytes.Length);
                Marshal.WriteByte(data, bytes.Length, 0);
                COPYDATASTRUCT cds = new COPYDATASTRUCT { dwData = IntPtr.Zero, cbData = bytes.Length + 1, lpData = data };
                return SendMessage(hwnd, WM_COPYDATA, IntPtr.Zero, ref cds);
            }
            finally
            {
                // SendMessage waits until the receiving window has handled the message, so the
                // buffer is no longer read when it is freed.
                Marshal.FreeHGlobal(data);
            }
        }
    }
}
