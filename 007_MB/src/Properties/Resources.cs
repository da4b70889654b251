using System.Drawing;
using System.IO;

namespace MB.Properties
{
    internal static class Resources
    {
        /// <summary>
        /// The window icon, embedded in MB.exe (a blank placeholder).
        /// </summary>
        internal static Icon nortarix
        {
            get
            {
                using (Stream stream = typeof(Resources).Assembly.GetManifestResourceStream("MB.Properties.nortarix.ico"))
                {
                    return new Icon(stream);
                }
            }
        }
    }
}
