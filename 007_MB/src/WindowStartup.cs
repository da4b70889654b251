using CommandLine;
using NortaRix;
using System;
using System.Diagnostics;

namespace TaltaNex
{
    /// <summary>
    /// The launch arguments the parent program passes, the results sent back to its window and the
    /// exit codes. It is part of MB.exe, not of TaltaNex.dll: Main uses it to end with
    /// DllNotFoundError when TaltaNex.dll is missing. Only its sending methods call into TaltaNex.dll.
    /// </summary>
    public static class WindowStartup
    {
        public class LaunchArgs
        {
            [Option("id", Required = true, HelpText = "Dialog: 0 login, 1 authorization, 2 Kuaishou, 3 letter, 4 WeChat QR, 5 asset centre, 6 upgrade, 7 bind device.")]
            public string id { get; set; }

            [Option("url", Required = true, HelpText = "The page the dialog opens.")]
            public string url { get; set; }

            [Option("opendHandle", Required = true, HelpText = "The window that owns the dialog.")]
            public long opendHandle { get; set; }

            [Option("recvHandle", Required = true, HelpText = "The window that receives the results as WM_COPYDATA.")]
            public long recvHandle { get; set; }

            [Option("userId", Required = true, HelpText = "The signed-in user, -1 for none.")]
            public string userId { get; set; }

            [Option("icoPath", HelpText = "An icon file for the dialog.")]
            public string icoPath { get; set; }

            [Option("proxyFile", HelpText = "A file naming the HTTP proxy the browser uses.")]
            public string proxyFile { get; set; }

            public void SendToRecv(JsonResult result)
            {
                WindowsApi.SendCopyDataStruct(new IntPtr(recvHandle), result.ObjectToJson());
            }

            public void SendInfoMessageToRecv(string message)
            {
                SendToRecv(new JsonResult { type = (int)BroswerEventType.InfoMessage, content = message });
            }

            public void SendExcpetion(Exception e)
            {
                this.SendExceptionToRecv(e);
            }
        }

        /// <summary>
        /// One message to the parent window.
        /// </summary>
        public class JsonResult
        {
            public int type { get; set; }
            public string content { get; set; }
        }

        /// <summary>
        /// Why the program ended; the value is its exit code.
        /// </summary>
        public enum StartupErrorType
        {
            OK = 0,
            ArgsError = -1,
            DllNotFoundError = -2,
            UnknowError = -3,
        }

        public static class StartupErrorTypeExt
        {
            /// <summary>
            /// The exit code for the result: its value, whatever the arguments.
            /// </summary>
            public static int ConvDialogResult(StartupErrorType type, LaunchArgs args)
            {
                return (int)type;
            }
        }

        /// <summary>
        /// Sends the exception's message to the parent; without arguments there is no parent
        /// window to send to, and it is only traced.
        /// </summary>
        public static void SendExceptionToRecv(this LaunchArgs args, Exception e)
        {
            if (args == null)
            {
                Trace.WriteLine(e);
                return;
            }
            args.SendToRecv(new JsonResult { type = (int)BroswerEventType.Exception, content = e.Message });
        }
    }
}
