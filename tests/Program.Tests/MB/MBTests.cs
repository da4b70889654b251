using NortaRix;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Xunit;

namespace Program.Tests
{
    // Serves the stand-in page (stubs/web) with python3's http.server on a free port of 127.0.0.1.
    public sealed class StandInPageServer : IDisposable
    {
        private readonly Process server;

        public StandInPageServer()
        {
            string root = AppDomain.CurrentDomain.BaseDirectory;
            while (!File.Exists(Path.Combine(root, "Program.sln")))
            {
                root = Path.GetDirectoryName(root.TrimEnd(Path.DirectorySeparatorChar));
            }
            Root = root;
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            var info = new ProcessStartInfo("python3", $"-m http.server --bind 127.0.0.1 {port} --directory \"{Path.Combine(root, "stubs", "web")}\"")
            {
                UseShellExecute = false,
                RedirectStandardError = true,
            };
            server = Process.Start(info);
            server.ErrorDataReceived += (sender, e) => { };
            server.BeginErrorReadLine();
            Page = $"http://127.0.0.1:{port}/index.html";
            for (int i = 0; ; i++)
            {
                try
                {
                    new TcpClient("127.0.0.1", port).Close();
                    break;
                }
                catch (SocketException) when (i < 100)
                {
                    Thread.Sleep(100);
                }
            }
        }

        public string Root { get; }
        public string Page { get; }

        public void Dispose()
        {
            server.Kill();
            server.WaitForExit();
        }
    }

    // Starts the built MB.exe as the parent program does, in its folder layout (007_MB/bin/<configuration>/MB/MB.exe
    // below TaltaNex.dll), and reads the WM_COPYDATA lines the user32 stand-in prints for the parent window.
    public class MBTests : IClassFixture<StandInPageServer>
    {
        private const int Recv = 4242;
#if DEBUG
        private const string Configuration = "Debug";
#else
        private const string Configuration = "Release";
#endif
        private readonly StandInPageServer web;

        public MBTests(StandInPageServer web)
        {
            this.web = web;
        }

        private string MBFolder => Path.Combine(web.Root, "007_MB", "bin", Configuration, "MB");

        private static string Prefix(BroswerEventType type) => $"WM_COPYDATA {Recv} {{\"type\":{(int)type},\"content\":";

        private static string Line(BroswerEventType type, string content) => Prefix(type) + content + "}";

        private string Page(string call, string arg = null, string next = null) =>
            web.Page + "?call=" + call + (arg == null ? "" : "&arg=" + Uri.EscapeDataString(arg)) + (next == null ? "" : "&next=" + Uri.EscapeDataString(next));

        private sealed class MB : IDisposable
        {
            private readonly BlockingCollection<string> lines = new BlockingCollection<string>();

            public MB(string folder, params string[] args)
            {
                var info = new ProcessStartInfo("mono", "\"" + Path.Combine(folder, "MB.exe") + "\" " + string.Join(" ", Array.ConvertAll(args, a => "\"" + a + "\"")))
                {
                    UseShellExecute = false,
                    RedirectStandardInput = true,
                    RedirectStandardOutput = true,
                };
                info.EnvironmentVariables["MONO_IOMAP"] = "all";
                Process = Process.Start(info);
                Process.OutputDataReceived += (sender, e) =>
                {
                    if (e.Data != null)
                    {
                        lines.Add(e.Data);
                    }
                };
                Process.BeginOutputReadLine();
            }

            public Process Process { get; }

            // Waits for the next line that starts with the text; returns it.
            public string Expect(string start)
            {
                string line;
                while (lines.TryTake(out line, TimeSpan.FromSeconds(30)))
                {
                    if (line.StartsWith(start))
                    {
                        return line;
                    }
                }
                throw new TimeoutException("no line " + start);
            }

            // What the parent sends to the dialog's window as WM_COPYDATA.
            public void CopyData(BroswerEventType type, string content)
            {
                Process.StandardInput.WriteLine($"{{\"type\":{(int)type},\"content\":\"{content}\"}}");
                Process.StandardInput.Flush();
            }

            public int ExitCode()
            {
                if (!Process.WaitForExit(30000))
                {
                    throw new TimeoutException("MB.exe did not end");
                }
                return (sbyte)Process.ExitCode;
            }

            public void Dispose()
            {
                if (!Process.HasExited)
                {
                    Process.Kill();
                }
            }
        }

        private MB Start(string id, string url) =>
            new MB(MBFolder, "--id", id, "--url", url, "--opendHandle", "0", "--recvHandle", Recv.ToString(), "--userId", "7");

        [Theory]
        [InlineData("0", "nativeUserAccountObject.setUserAccountInfo", BroswerEventType.Authorization)]
        [InlineData("4", "nativeUserAccountObject.setUserAccountInfo", BroswerEventType.WeixinAuthorization)]
        [InlineData("1", "nativeScanCodeObject.scanOK", BroswerEventType.ScanResult)]
        public void SignInDialogSendsWhatThePageGivesAndEndsOK(string id, string bridge, BroswerEventType type)
        {
            using (var mb = Start(id, Page(bridge, "{\"token\":\"t-1\"}")))
            {
                mb.Expect(Prefix(BroswerEventType.InfoMessage) + "\"Set Broswer proxy:");
                Assert.Equal(Line(type, "\"{\\\"token\\\":\\\"t-1\\\"}\""), mb.Expect("WM_COPYDATA"));
                Assert.Equal(0, mb.ExitCode());
            }
        }

        [Fact]
        public void LetterSendsEachResultAndEndsOnZero()
        {
            using (var mb = Start("3", Page("nativeObject.setResult", "1", Page("nativeObject.setResult", "0"))))
            {
                mb.Expect(Line(BroswerEventType.Letter, "\"1\""));
                Assert.Equal(Line(BroswerEventType.Letter, "\"0\""), mb.Expect("WM_COPYDATA"));
                Assert.Equal(0, mb.ExitCode());
            }
        }

        [Fact]
        public void KuaiShouSendsTheCodeUrlAfterTheGrantPage()
        {
            string redirect = web.Page + "?code=c1&state=s1";
            using (var mb = Start("2", web.Page + "?step=oauth2/web/api/grant&next=" + Uri.EscapeDataString(redirect)))
            {
                mb.Expect(Prefix(BroswerEventType.InfoMessage) + "\"Set Broswer proxy:");
                Assert.Equal(Line(BroswerEventType.KuaiShouAuthorization, "\"{\\\"url\\\":\\\"" + redirect + "\\\"}\""), mb.Expect("WM_COPYDATA"));
                Assert.Equal(0, mb.ExitCode());
            }
        }

        // The asset centre (5), upgrade (6) and bind device (7) dialogs: the first page asks for a window
        // size (only 6 and 7 take it), the parent hears InitOK once shown, then pages loaded through
        // WM_COPYDATA LoadUri call the bridge functions the dialog forwards, and CloseSmPersonal ends it.
        [Theory]
        [InlineData("5", "1178x782", "AddDataSource", "ShowMaterialDetail", "SetSwitchEthernet", "BindService", "RestartClient", "SaveNotRestatClient")]
        [InlineData("6", "600x400", "RestartClient", "SaveNotRestatClient")]
        [InlineData("7", "600x400", "BindService", "RestartClient", "SaveNotRestatClient")]
        public void AssetDialogForwardsThePageCallsAndClosesOnCloseSmPersonal(string id, string size, params string[] calls)
        {
            var forwarded = new Dictionary<string, string>
            {
                ["AddDataSource"] = Line(BroswerEventType.AddDataSource, "\"\\\"a1\\\"\""),
                ["ShowMaterialDetail"] = Line(BroswerEventType.ShowMaterialDetail, "\"a1\""),
                ["SetSwitchEthernet"] = Line(BroswerEventType.SetSwitchEthernet, "\"a1\""),
                ["BindService"] = Line(BroswerEventType.SetExe, "\"\""),
                ["RestartClient"] = Line(BroswerEventType.RestartClient, "\"\""),
                ["SaveNotRestatClient"] = Line(BroswerEventType.NotRestartClient, "\"\""),
            };
            using (var mb = Start(id, Page("SetFormSize", "{\"width\":\"600\",\"height\":\"400\"}")))
            {
                mb.Expect(Prefix(BroswerEventType.InitOK) + "\"{\\\"pid\\\":" + mb.Process.Id + ",\\\"handle\\\":");
                Assert.Equal("Geometry: " + size, WindowGeometry("Stand-in page", "Geometry: " + size));
                foreach (string call in calls)
                {
                    mb.CopyData(BroswerEventType.LoadUri, Page(call, "a1"));
                    mb.Expect(forwarded[call]);
                }
                mb.CopyData(BroswerEventType.LoadUri, Page("CloseSmPersonal"));
                mb.Expect(Line(BroswerEventType.AssetClose, "\"\""));
                Assert.Equal(0, mb.ExitCode());
            }
        }

        // The geometry line xdotool gives for the window of that title, once it reads as expected.
        private static string WindowGeometry(string title, string expected)
        {
            string geometry = null;
            for (int i = 0; i < 50 && geometry != expected; i++)
            {
                Thread.Sleep(100);
                foreach (string line in Xdotool($"search --name \"^{title}$\" getwindowgeometry").Split('\n'))
                {
                    if (line.Trim().StartsWith("Geometry:"))
                    {
                        geometry = line.Trim();
                    }
                }
            }
            return geometry;
        }

        private static string Xdotool(string args)
        {
            using (var process = Process.Start(new ProcessStartInfo("xdotool", args) { UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true }))
            {
                string output = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                return output;
            }
        }

        [Theory]
        [InlineData(-3, "--id", "9", "--url", "http://127.0.0.1/", "--opendHandle", "0", "--recvHandle", "4242", "--userId", "7")]
        [InlineData(-1, "--id", "0", "--url", "http://127.0.0.1/", "--opendHandle", "0", "--recvHandle", "window", "--userId", "7")]
        [InlineData(-1, "--id", "0", "--url", "http://127.0.0.1/", "--opendHandle", "0", "--recvHandle", "4242")]
        public void UnknownIdAndBadArgumentsEndWithTheirCodes(int code, params string[] args)
        {
            using (var mb = new MB(MBFolder, args))
            {
                Assert.Equal(code, mb.ExitCode());
            }
        }

        [Fact]
        public void MissingTaltaNexShowsTheMessageThenEndsWithDllNotFound()
        {
            string folder = Path.Combine(Path.GetTempPath(), "mb-" + Guid.NewGuid().ToString("N"), "MB");
            Directory.CreateDirectory(folder);
            try
            {
                foreach (string file in Directory.GetFiles(MBFolder))
                {
                    File.Copy(file, Path.Combine(folder, Path.GetFileName(file)));
                }
                using (var mb = new MB(folder, "--id", "0", "--url", web.Page, "--opendHandle", "0", "--recvHandle", "4242", "--userId", "7"))
                {
                    bool shown = false;
                    for (int i = 0; i < 60 && !mb.Process.WaitForExit(500); i++)
                    {
                        string window = Xdotool("search --name \"^Error$\"").Trim();
                        if (window.Length > 0)
                        {
                            shown = true;
                            Xdotool("key --window " + window.Split('\n')[0] + " Return");
                        }
                    }
                    Assert.True(shown);
                    Assert.Equal(-2, mb.ExitCode());
                }
            }
            finally
            {
                Directory.Delete(Path.GetDirectoryName(folder), true);
            }
        }
    }
}
