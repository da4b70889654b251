/*
 * Runs ShortcutUpdater.exe under mono as a child process and checks the shortcut files it leaves.
 * Each test builds a temporary root holding home/Desktop and Programs. Run points HOME at home and
 * starts the process in root. Lnk writes fake shortcuts as key=value text lines, which the tool
 * reads and rewrites. Exit codes are read back as signed bytes so they can be compared with the
 * tool's negative codes.
 */
using System;
using System.Diagnostics;
using System.IO;
using Xunit;

namespace Program.Tests
{
    // Runs the built ShortcutUpdater.exe as the installer does, with HOME (the desktop) and the
    // working folder (its Programs folder stands for the Start menu under Mono) in a temporary folder.
    public class ShortcutUpdaterTests : IDisposable
    {
        private readonly string root = Path.Combine(Path.GetTempPath(), "shortcut-" + Guid.NewGuid().ToString("N"));
        private string Desktop => Path.Combine(root, "home", "Desktop");
        private string Programs => Path.Combine(root, "Programs");

        public ShortcutUpdaterTests()
        {
            Directory.CreateDirectory(Desktop);
            Directory.CreateDirectory(Programs);
        }

        public void Dispose() => Directory.Delete(root, true);

        private int Run(params string[] args)
        {
            string exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ShortcutUpdater.exe");
            // Each argument is wrapped in double quotes so paths with spaces stay one argument.
            var info = new ProcessStartInfo("mono", "\"" + exe + "\" " + string.Join(" ", Array.ConvertAll(args, a => "\"" + a + "\"")))
            {
                // UseShellExecute must be false for EnvironmentVariables to apply.
                UseShellExecute = false,
                WorkingDirectory = root,
            };
            info.EnvironmentVariables["HOME"] = Path.Combine(root, "home");
            using (var process = Process.Start(info))
            {
                process.WaitForExit();
                // Unix exit statuses are 0 to 255: a code of -99 arrives as 157, and the sbyte
                // cast turns it back into -99.
                return (sbyte)process.ExitCode;
            }
        }

        private string Lnk(string folder, string name, string workDir, string target)
        {
            Directory.CreateDirectory(folder);
            string path = Path.Combine(folder, name + ".lnk");
            // IconLocation=old.ico marks a shortcut the tool has not rewritten.
            File.WriteAllLines(path, new[] { "TargetPath=" + target, "WorkingDirectory=" + workDir, "IconLocation=old.ico" });
            return path;
        }

        [Fact]
        public void CreateWritesTheShortcutAndReplacesMatchesFirst()
        {
            string old = Lnk(Desktop, "Old", "/opt/app", "/opt/app/old.exe");
            string menu = Path.Combine(Programs, "Old");
            Lnk(menu, "Old", "/opt/app", "/opt/app/old.exe");
            string other = Lnk(Desktop, "Other", "/opt/other", "/opt/other/o.exe");

            // Arguments are verb, working folder, target, icon, name and window style.
            Assert.Equal(0, Run("create", "/opt/app", "/opt/app/app.exe", "/opt/app/app.ico", "App", "1"));

            // Description is written empty, and WindowStyle comes from the last argument.
            Assert.Equal(new[] { "TargetPath=/opt/app/app.exe", "WorkingDirectory=/opt/app", "IconLocation=/opt/app/app.ico", "Description=", "WindowStyle=1" },
                File.ReadAllLines(Path.Combine(Desktop, "App.lnk")));
            // The old desktop shortcut and its Start menu folder share the working folder /opt/app
            // and are removed; Other keeps its own folder.
            Assert.False(File.Exists(old));
            Assert.False(Directory.Exists(menu));
            Assert.True(File.Exists(other));
        }

        [Fact]
        public void RenameByWorkingFolderOrTargetSetsIconAndNameOnDesktopAndStartMenu()
        {
            Lnk(Desktop, "Old", "/opt/app", "/opt/app/app.exe");
            Lnk(Path.Combine(Programs, "Old"), "Old", "/opt/app", "/opt/app/app.exe");
            Lnk(Desktop, "Other", "/opt/other", "/opt/other/o.exe");

            // Mode "1" matches shortcuts by working folder.
            Assert.Equal(0, Run("rename", "1", "New", "/opt/app", "new.ico"));
            Assert.Contains("IconLocation=new.ico", File.ReadAllLines(Path.Combine(Desktop, "New.lnk")));
            Assert.Contains("IconLocation=new.ico", File.ReadAllLines(Path.Combine(Programs, "New", "New.lnk")));
            Assert.False(Directory.Exists(Path.Combine(Programs, "Old")));
            Assert.Contains("IconLocation=old.ico", File.ReadAllLines(Path.Combine(Desktop, "Other.lnk")));

            // Mode "2" matches by target path, so New.lnk, which points elsewhere, is left alone.
            Assert.Equal(0, Run("rename", "2", "Third", "/opt/other/o.exe", "third.ico"));
            Assert.Contains("IconLocation=third.ico", File.ReadAllLines(Path.Combine(Desktop, "Third.lnk")));
            Assert.True(File.Exists(Path.Combine(Desktop, "New.lnk")));
        }

        [Fact]
        public void DeleteByTargetRemovesDesktopShortcutsAndWholeStartMenuFolders()
        {
            string desk = Lnk(Desktop, "App", "/opt/app", "/opt/app/app.exe");
            string menu = Path.Combine(Programs, "App");
            Lnk(menu, "App", "/opt/app", "/opt/app/app.exe");
            // An unrelated file in the folder does not stop the folder's removal.
            File.WriteAllText(Path.Combine(menu, "readme.txt"), "x");
            string keep = Lnk(Path.Combine(Programs, "Keep"), "Keep", "/opt/keep", "/opt/keep/k.exe");

            Assert.Equal(0, Run("delete", "2", "/opt/app/app.exe"));

            Assert.False(File.Exists(desk));
            Assert.False(Directory.Exists(menu));
            Assert.True(File.Exists(keep));
        }

        [Fact]
        public void ExitCodesForArgumentsVerbAndDesktop()
        {
            // Missing arguments give -99, for no verb as for too few after rename.
            Assert.Equal(-99, Run());
            Assert.Equal(-99, Run("rename", "1", "New"));
            // The verb is case-sensitive: "Create" is rejected with -98.
            Assert.Equal(-98, Run("Create", "/opt/app", "/opt/app/app.exe", "a.ico", "App"));
            Directory.Delete(Desktop);
            // Without a desktop folder, delete returns -97 and create -101.
            Assert.Equal(-97, Run("delete", "1", "/opt/app"));
            Assert.Equal(-101, Run("create", "/opt/app", "/opt/app/app.exe", "a.ico", "App"));
        }
    }
}
