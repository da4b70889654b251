using System;
using System.Windows.Forms;
using NortaRix;

namespace VZUtils
{
    /// <summary>
    /// The helpers the files importing VZUtils call, in the forms they call them; the work is done
    /// by the NortaRix ones.
    /// </summary>
    public static class VZUtilsExtension
    {
        public static string ObjectToJson(this object obj)
        {
            return JsonUtil.ObjectToJson(obj);
        }

        public static void UpdateUIAsync(this Control control, Action action)
        {
            control.UpdateUIAsync<object>(_ => action(), null);
        }
    }
}
