// Stand-in for Windows Script Host (WshShell / WshShortcut), which is part of Windows and has no package.
// A shortcut here is a plain text file of "Name=Value" lines holding the fields a saved .lnk holds.

using System;
using System.Collections.Generic;
using System.IO;

namespace IWshRuntimeLibrary
{
    public class WshShell
    {
        public object CreateShortcut(string PathLink)
        {
            return new WshShortcut(Path.GetFullPath(PathLink));
        }
    }

    public class WshShortcut : IWshShortcut
    {
        public WshShortcut(string fullName)
        {
            FullName = fullName;
            if (!File.Exists(fullName))
            {
                return;
            }
            var fields = new Dictionary<string, string>();
            foreach (string line in File.ReadAllLines(fullName))
            {
                int index = line.IndexOf('=');
                if (index > 0)
                {
                    fields[line.Substring(0, index)] = line.Substring(index + 1);
                }
            }
            TargetPath = fields.TryGetValue(nameof(TargetPath), out string value) ? value : "";
            WorkingDirectory = fields.TryGetValue(nameof(WorkingDirectory), out value) ? value : "";
            IconLocation = fields.TryGetValue(nameof(IconLocation), out value) ? value : "";
            Description = fields.TryGetValue(nameof(Description), out value) ? value : "";
            WindowStyle = fields.TryGetValue(nameof(WindowStyle), out value) && int.TryParse(value, out int style) ? style : 1;
        }

        public string FullName { get; }

        public string Description { get; set; } = "";

        public string IconLocation { get; set; } = "";

        public string TargetPath { get; set; } = "";

        public int WindowStyle { get; set; } = 1;

        public string WorkingDirectory { get; set; } = "";

        public void Save()
        {
            File.WriteAllLines(FullName, new[]
            {
                $"{nameof(TargetPath)}={TargetPath}",
                $"{nameof(WorkingDirectory)}={WorkingDirectory}",
                $"{nameof(IconLocation)}={IconLocation}",
                $"{nameof(Description)}={Description}",
                $"{nameof(WindowStyle)}={WindowStyle}",
            });
        }
    }
}
