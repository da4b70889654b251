using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

namespace NortaRix
{
    public static class WinFormUtil
    {
        /// <summary>
        /// Makes the icon the one every form shows unless it sets its own. WinForms keeps that icon
        /// in a private static field of Form: defaultIcon on .NET Framework, default_icon on Mono.
        /// </summary>
        public static void SetFormDefaultIcon(Icon icon)
        {
            FieldInfo field = typeof(Form).GetField("defaultIcon", BindingFlags.NonPublic | BindingFlags.Static)
                ?? typeof(Form).GetField("default_icon", BindingFlags.NonPublic | BindingFlags.Static);
            field?.SetValue(null, icon);
        }
    }
}
