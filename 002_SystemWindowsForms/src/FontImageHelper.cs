using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Text;
using System.IO;
using System.Runtime.InteropServices;

namespace System.Windows.Forms
{
    /// <summary>
    /// 字体图标: draws one glyph of an icon font (FontAwesome codes such as 61702, or the codes of
    /// FontElegantIcons) into an image. The fonts are embedded in this assembly.
    /// </summary>
    public static class FontImageHelper
    {
        private static readonly Dictionary<ImageFont, FontFamily> families = new Dictionary<ImageFont, FontFamily>();
        private static readonly List<PrivateFontCollection> collections = new List<PrivateFontCollection>();

        [DllImport("libfontconfig.so.1")]
        private static extern int FcConfigAppFontAddFile(IntPtr config, string file);

        [DllImport("gdiplus")]
        private static extern int GdipNewInstalledFontCollection(out IntPtr fontCollection);

        [DllImport("libpangoft2-1.0.so.0")]
        private static extern void pango_fc_font_map_config_changed(IntPtr fontMap);

        /// <summary>
        /// A size x size image of the glyph code in the given colour, centred, on a transparent
        /// background.
        /// </summary>
        public static Image CreateImage(int code, int size, Color color, ImageFont imageFont = ImageFont.FontAwesome)
        {
            var image = new Bitmap(size, size);
            using (var g = Graphics.FromImage(image))
            using (var font = new Font(GetFontFamily(imageFont), size, GraphicsUnit.Pixel))
            using (var brush = new SolidBrush(color))
            using (var format = new StringFormat(StringFormatFlags.NoWrap | StringFormatFlags.NoClip))
            {
                format.Alignment = StringAlignment.Center;
                format.LineAlignment = StringAlignment.Center;
                g.TextRenderingHint = TextRenderingHint.AntiAlias;
                g.DrawString(char.ConvertFromUtf32(code), font, brush, new RectangleF(0, 0, size, size), format);
            }
            return image;
        }

        /// <summary>
        /// Loads the font from the embedded resource once.
        /// </summary>
        private static FontFamily GetFontFamily(ImageFont imageFont)
        {
            lock (families)
            {
                if (families.TryGetValue(imageFont, out FontFamily family))
                    return family;
                string fileName = imageFont == ImageFont.Elegant ? "ElegantIcons.ttf" : "fontawesome-webfont.ttf";
                byte[] data;
                using (var stream = typeof(FontImageHelper).Assembly.GetManifestResourceStream("LibWinFormUI.Resources." + fileName))
                using (var memory = new MemoryStream())
                {
                    stream.CopyTo(memory);
                    data = memory.ToArray();
                }
                var collection = new PrivateFontCollection();
                // The collection reads the font from this memory for as long as it lives, so
                // neither is freed.
                IntPtr buffer = Marshal.AllocCoTaskMem(data.Length);
                Marshal.Copy(data, 0, buffer, data.Length);
                collection.AddMemoryFont(buffer, data.Length);
                collections.Add(collection);
                family = collection.Families[0];
                if (Type.GetType("Mono.Runtime") != null && File.Exists("/proc/self/maps")
                    && File.ReadAllText("/proc/self/maps").Contains("libpangocairo"))
                    family = AddToInstalledFonts(fileName, data, family.Name);
                families[imageFont] = family;
                return family;
            }
        }

        /// <summary>
        /// libgdiplus drawing through pango does not draw a PrivateFontCollection's fonts: there
        /// the font file is given to fontconfig, libgdiplus' one pango font map of the installed
        /// fonts (third field of its font collection) is told that the font list changed, and the
        /// family is taken by name.
        /// </summary>
        private static FontFamily AddToInstalledFonts(string fileName, byte[] data, string familyName)
        {
            string dir = Path.Combine(Path.GetTempPath(), "LibWinFormUI");
            string file = Path.Combine(dir, fileName);
            Directory.CreateDirectory(dir);
            if (!File.Exists(file) || new FileInfo(file).Length != data.Length)
                File.WriteAllBytes(file, data);
            FcConfigAppFontAddFile(IntPtr.Zero, file);
            GdipNewInstalledFontCollection(out IntPtr installed);
            pango_fc_font_map_config_changed(Marshal.ReadIntPtr(installed, 2 * IntPtr.Size));
            return new FontFamily(familyName);
        }
    }
}
