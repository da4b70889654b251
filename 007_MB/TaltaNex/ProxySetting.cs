using System;
using System.IO;

namespace NortaRix
{
    /// <summary>
    /// A proxy read from a proxy file. The file holds a proxy list in the form Windows keeps its
    /// proxy server setting: "host:port" for every kind of request, or entries by type such as
    /// "http=host:port;socks=host:port", separated by ';' or line breaks.
    /// </summary>
    public class ProxySetting
    {
        public string Address { get; set; }
        public int Port { get; set; }

        public bool IsValid
        {
            get { return !string.IsNullOrEmpty(Address) && Port > 0 && Port <= 65535; }
        }

        /// <summary>
        /// The socks entry when socks is set, else the http one; an entry without a type serves
        /// both. Null when the file is missing or holds neither.
        /// </summary>
        public static ProxySetting GetProxyByType(string file, bool socks)
        {
            if (!FileUtil.IsFileExist(file))
            {
                return null;
            }
            string type = socks ? "socks" : "http";
            string any = null, typed = null;
            foreach (string entry in File.ReadAllText(file).Split(new[] { ';', '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries))
            {
                int eq = entry.IndexOf('=');
                if (eq < 0)
                {
                    any = any ?? entry.Trim();
                }
                else if (string.Equals(entry.Substring(0, eq).Trim(), type, StringComparison.OrdinalIgnoreCase))
                {
                    typed = typed ?? entry.Substring(eq + 1).Trim();
                }
            }
            string value = typed ?? any;
            if (value == null)
            {
                return null;
            }
            int colon = value.LastIndexOf(':');
            int port;
            return new ProxySetting
            {
                Address = colon > 0 ? value.Substring(0, colon) : value,
                Port = colon > 0 && int.TryParse(value.Substring(colon + 1), out port) ? port : 0
            };
        }
    }
}
