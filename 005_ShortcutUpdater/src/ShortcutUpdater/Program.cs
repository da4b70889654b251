/*
 * A command-line tool that edits Windows shortcut (.lnk) files through the Windows Script Host COM
 * object. The first argument picks rename, create or delete, and the rest are positional. Rename
 * and delete look for shortcuts on the desktop and in the immediate subfolders of the per-user and
 * all-users Start Menu Programs folders. A shortcut matches when its working directory (type "1")
 * or its target path (type "2") equals the given path. Create writes a new desktop shortcut, and
 * can first run the delete path for the same working directory. Results are returned as the
 * process exit code, and a successful desktop rename asks the shell to refresh icons.
 */
using IWshRuntimeLibrary;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Security.Cryptography;

namespace ShortcutUpdater
{
    internal static class Program
    {
        /// <summary>
        /// P/Invoke of the shell's change notification, which DeskRef uses to make the shell redraw
        /// icons after a rename.
        /// </summary>
        [DllImport("shell32.dll")]
        public static extern void SHChangeNotify(HChangeNotifyEventID wEventId, HChangeNotifyFlags uFlags, IntPtr dwItem1, IntPtr dwItem2);

        /// <summary>
        /// 应用程序的主入口点。
        /// </summary>
        [STAThread]
        static int Main(string[] args)
        {
            // No arguments at all gives -99, the same code the handlers return for a wrong
            // argument count.
            if (args.Length == 0)
            {
                return -99;
            }
            // Arguments are traced with a 1-based index, e.g. "ShortcutUpdater args
            // index:1,value:rename".
            int i = 1;
            foreach (string arg in args)
            {
                System.Diagnostics.Trace.WriteLine($"ShortcutUpdater args index:{i},value:{arg}");
                i++;
            }
            // Command names are compared case-sensitively, so "Rename" falls through to -98.
            if (args[0] == "rename")//设置图标
            {
                return RenameInk(args);
            }
            else if (args[0] == "create")//创建桌面快捷方式
            {
                return CreateInk(args);
            }
            else if (args[0] == "delete")//删除快捷方式
            {
                return DeleteInk(args);
            }
            else
            {
                return -98;
            }
        }

        /// <summary>
        /// Expects exactly rename, type, new name, path and icon location. Each matching desktop
        /// shortcut gets its new icon saved before the rename, because Save writes to the path the
        /// shortcut was opened from. The same work then runs on the Start Menu. Returns 0 whenever
        /// the desktop folder exists, even if nothing matched.
        /// </summary>
        static int RenameInk(string[] args)
        {
            if (args.Length != 5)
            {
                return -99;
            }
            string type = args[1];//1工作目录  2启动路径
            string newName = args[2];
            string path = args[3];
            string iconStr = args[4];
            string desktopPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Desktop);
            if (!System.IO.Directory.Exists(desktopPath))
            {
                // -97 means the desktop folder path does not exist.
                return -97;
            }
            IEnumerable<string> desktopLnkFiles = System.IO.Directory.EnumerateFiles(desktopPath, "*.lnk", System.IO.SearchOption.TopDirectoryOnly);
            WshShell shell = null;
            IWshShortcut link = null;
            // An error on one shortcut, such as an unreadable file or a failed save, is ignored so
            // the rest of the desktop is still processed.
            foreach (string lnkPath in desktopLnkFiles)
            {
                try
                {
                    shell = new WshShell();
                    link = (IWshShortcut)shell.CreateShortcut(lnkPath);
                    // The comparison is exact ordinal string equality, so a trailing backslash or
                    // different letter case in path means no match.
                    if (type == "1" && link.WorkingDirectory == path)
                    {
                        link.IconLocation = iconStr;
                        link.Save();
                        // Only desktop renames request a refresh. If two desktop shortcuts match,
                        // the second finds the new name already taken and spends all its retries
                        // in Rename.
                        Rename(lnkPath, newName, true);
                    }
                    else if (type == "2" && link.TargetPath == path)
                    {
                        link.IconLocation = iconStr;
                        link.Save();
                        Rename(lnkPath, newName, true);
                    }
                }
                catch
                {
                }
            }
            // Start Menu failures, such as a folder that cannot be listed, are dropped, so the
            // exit code reflects only the desktop pass.
            try
            {
                RenameStartMenu(args);
            }
            catch { }
            return 0;
        }

        /// <summary>
        /// Renames a shortcut in its own folder to newName.lnk, retrying up to 10 times with a 500
        /// ms pause after each failure, so a move that keeps failing blocks for about 5 seconds. It
        /// returns at once on an empty name or a missing file.
        /// </summary>
        static void Rename(string lnkPath, string newName, bool refresh = false)
        {
            if (string.IsNullOrEmpty(lnkPath))
            {
                return;
            }
            if (string.IsNullOrEmpty(newName))
            {
                return;
            }
            if (!System.IO.File.Exists(lnkPath))
            {
                return;
            }
            string newPath = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(lnkPath), $"{newName}.lnk");
            int attemptsLeft = 10;
            bool success = false;
            while (attemptsLeft > 0)
            {
                // A shortcut that already has the new name is left as is and counts as
                // unsuccessful, so no refresh follows.
                if (lnkPath == newPath)
                {
                    break;
                }
                try
                {
                    System.Diagnostics.Trace.WriteLine($"source name:{lnkPath}");
                    System.Diagnostics.Trace.WriteLine($"new name:{newPath}");
                    // File.Move throws if newPath already exists, which makes every attempt fail
                    // until the retries run out.
                    System.IO.File.Move(lnkPath, newPath);
                    success = true;
                    break;
                }
                catch (Exception ex)
                {
                    System.Diagnostics.Trace.WriteLine($"rename faild,ex:{ex.ToString()}");
                }
                attemptsLeft--;
                System.Threading.Thread.Sleep(500);
            }
            // The shell is notified only when the move happened and the caller asked for it.
            if (success && refresh)
            {
                try
                {
                    DeskRef();
                }
                catch { }
            }
        }

        public static void DeskRef()
        {
            // SHCNE_ASSOCCHANGED with no items tells the shell that associations changed, which
            // makes it rebuild its icons so the saved IconLocation appears.
            SHChangeNotify(HChangeNotifyEventID.SHCNE_ASSOCCHANGED, HChangeNotifyFlags.SHCNF_IDLIST, IntPtr.Zero, IntPtr.Zero);
        }

        /// <summary>
        /// Uses the same match rules as the desktop pass, but examines only .lnk files lying
        /// directly inside each immediate subfolder of the two Programs roots. Shortcuts in
        /// Programs itself or nested deeper are not examined. Matching shortcuts are renamed
        /// without a refresh, and then each folder that held one is renamed to newName.
        /// </summary>
        static void RenameStartMenu(string[] args)
        {
            if (args.Length != 5)
            {
                return;
            }
            string type = args[1];//1工作目录  2启动路径
            string newName = args[2];
            string path = args[3];
            string iconStr = args[4];
            HashSet<string> folds = new HashSet<string>();
            string startMenuPath = System.IO.Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.StartMenu), "Programs");
            string commonStartMenuPath = System.IO.Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonStartMenu), "Programs");
            string[] paths = new string[] { startMenuPath, commonStartMenuPath };
            foreach (string startMenuPathTemp in paths)
            {
                // A missing per-user folder still leaves the all-users folder to search.
                if (!System.IO.Directory.Exists(startMenuPathTemp))
                {
                    continue;
                }
                IEnumerable<string> dirs = System.IO.Directory.EnumerateDirectories(startMenuPathTemp);
                foreach (string dir in dirs)
                {
                    IEnumerable<string> dirLnkFiles = System.IO.Directory.EnumerateFiles(dir, "*.lnk", System.IO.SearchOption.TopDirectoryOnly);
                    // Count() walks the listing once just to skip folders without shortcuts, and
                    // the loop below lists them again.
                    if (dirLnkFiles == null || dirLnkFiles.Count() <= 0)
                    {
                        continue;
                    }
                    foreach (string lnkPath in dirLnkFiles)
                    {
                        try
                        {
                            WshShell shell = new WshShell();
                            IWshShortcut link = (IWshShortcut)shell.CreateShortcut(lnkPath);
                            if (type == "1" && link.WorkingDirectory == path)
                            {
                                link.IconLocation = iconStr;
                                link.Save();
                                Rename(lnkPath, newName);
                                // The set keeps each folder once, even when it holds several
                                // matching shortcuts.
                                folds.Add(dir);
                            }
                            else if (type == "2" && link.TargetPath == path)
                            {
                                link.IconLocation = iconStr;
                                link.Save();
                                Rename(lnkPath, newName);
                                folds.Add(dir);
                            }
                        }
                        catch
                        {
                        }
                    }
                }
            }
            // Folders are moved only after both roots are scanned. For example, Programs\OldApp
            // holding a match with newName "NewApp" becomes Programs\NewApp; if that folder
            // already exists, the move throws and is ignored.
            if (folds.Count > 0)
            {
                foreach (string dir in folds)
                {
                    try
                    {
                        string newDir = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(dir), newName);
                        if (dir != newDir)
                        {
                            System.IO.Directory.Move(dir, newDir);
                        }
                    }
                    catch { }
                }
            }
        }

        /// <summary>
        /// Expects create, working directory, target path, icon location and shortcut name. An
        /// optional sixth argument "1" first removes shortcuts with the same working directory.
        /// Returns 0 after saving, or -101 if any WSH step throws.
        /// </summary>
        static int CreateInk(string[] args)
        {
            if (args.Length < 5)
            {
                return -99;
            }
            string workingDirectory = args[1];//工作目录
            string path = args[2];
            string iconStr = args[3];
            string lnkName = args[4];
            bool replace = false;
            if (args.Length > 5)
            {
                replace = args[5].ToLower() == "1";
            }
            if (replace)
            {
                // Reuses DeleteInk with type "1" and ignores its result. Because DeleteInk also
                // runs the Start Menu pass, whole Start Menu folders holding a match are removed
                // too.
                string[] deleteArgs = { "delete", "1", workingDirectory };
                DeleteInk(deleteArgs);
            }
            try
            {
                string desktopPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Desktop);
                WshShell shell = new WshShell();
                // Opening an existing path loads that shortcut, so Save overwrites a desktop
                // shortcut of the same name.
                IWshShortcut link = (IWshShortcut)shell.CreateShortcut(System.IO.Path.Combine(desktopPath, lnkName + ".lnk"));
                link.TargetPath = path;
                link.WorkingDirectory = workingDirectory;
                // WSH window style 1 opens the target in a normal window.
                link.WindowStyle = 1;
                link.Description = "";
                link.IconLocation = iconStr;
                link.Save();
                return 0;
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.WriteLine(ex.ToString());
                return -101;
            }
        }

        /// <summary>
        /// Expects exactly delete, type and path. Returns -97 when there is no desktop folder,
        /// otherwise 0 whether or not anything was deleted.
        /// </summary>
        static int DeleteInk(string[] args)
        {
            if (args.Length != 3)
            {
                return -99;
            }
            string type = args[1];//1工作目录  2启动路径
            string path = args[2];
            string desktopPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Desktop);
            if (!System.IO.Directory.Exists(desktopPath))
            {
                return -97;
            }
            IEnumerable<string> desktopLnkFiles = System.IO.Directory.EnumerateFiles(desktopPath, "*.lnk", System.IO.SearchOption.TopDirectoryOnly);
            foreach (string lnkPath in desktopLnkFiles)
            {
                try
                {
                    WshShell shell = new WshShell();
                    IWshShortcut link = (IWshShortcut)shell.CreateShortcut(lnkPath);
                    if (type == "1" && link.WorkingDirectory == path)
                    {
                        System.IO.File.Delete(lnkPath);
                    }
                    else if (type == "2" && link.TargetPath == path)
                    {
                        System.IO.File.Delete(lnkPath);
                    }
                }
                catch
                {
                }
            }
            // Start Menu deletion runs even when no desktop shortcut matched.
            try
            {
                DeleteStartMenu(args);
            }
            catch { }
            return 0;
        }

        /// <summary>
        /// For every subfolder holding a matching shortcut, the whole folder is deleted
        /// recursively, including unrelated files in it.
        /// </summary>
        static void DeleteStartMenu(string[] args)
        {
            if (args.Length != 3)
            {
                return;
            }
            string type = args[1];//1工作目录  2启动路径
            string path = args[2];
            HashSet<string> folds = new HashSet<string>();
            string startMenuPath = System.IO.Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.StartMenu), "Programs");
            string commonStartMenuPath = System.IO.Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonStartMenu), "Programs");
            string[] paths = new string[] { startMenuPath, commonStartMenuPath };
            foreach (string startMenuPathTemp in paths)
            {
                if (!System.IO.Directory.Exists(startMenuPathTemp))
                {
                    continue;
                }
                IEnumerable<string> dirs = System.IO.Directory.EnumerateDirectories(startMenuPathTemp);
                foreach (string dir in dirs)
                {
                    IEnumerable<string> dirLnkFiles = System.IO.Directory.EnumerateFiles(dir, "*.lnk", System.IO.SearchOption.TopDirectoryOnly);
                    if (dirLnkFiles == null || dirLnkFiles.Count() <= 0)
                    {
                        continue;
                    }
                    foreach (string lnkPath in dirLnkFiles)
                    {
                        try
                        {
                            WshShell shell = new WshShell();
                            IWshShortcut link = (IWshShortcut)shell.CreateShortcut(lnkPath);
                            // Only the folder is recorded here; deleting during the scan would
                            // remove a folder whose files are still being listed.
                            if (type == "1" && link.WorkingDirectory == path)
                            {
                                folds.Add(dir);
                            }
                            else if (type == "2" && link.TargetPath == path)
                            {
                                folds.Add(dir);
                            }
                        }
                        catch
                        {
                        }
                    }
                }
            }
            if (folds.Count > 0)
            {
                foreach (string dir in folds)
                {
                    try
                    {
                        // A folder whose deletion throws is skipped, and the remaining folders are
                        // still tried.
                        System.IO.Directory.Delete(dir, true);
                    }
                    catch { }
                }
            }
        }
    }
}
