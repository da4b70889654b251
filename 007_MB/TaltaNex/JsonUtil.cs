using Newtonsoft.Json;
using System;
using System.IO;
using System.Reflection;

namespace NortaRix
{
    /// <summary>
    /// JSON text of objects through Newtonsoft.Json. A program whose folder does not hold
    /// Newtonsoft.Json.dll sets DllPath first; the assembly is then loaded from that file.
    /// </summary>
    public static class JsonUtil
    {
        private static string dllPath;

        public static string DllPath
        {
            get { return dllPath; }
            set
            {
                dllPath = value;
                AppDomain.CurrentDomain.AssemblyResolve -= ResolveNewtonsoft;
                AppDomain.CurrentDomain.AssemblyResolve += ResolveNewtonsoft;
            }
        }

        private static Assembly ResolveNewtonsoft(object sender, ResolveEventArgs args)
        {
            if (new AssemblyName(args.Name).Name == "Newtonsoft.Json" && File.Exists(dllPath))
            {
                return Assembly.LoadFrom(dllPath);
            }
            return null;
        }

        public static string ObjectToJson(this object obj)
        {
            return JsonConvert.SerializeObject(obj);
        }

        public static T JsonToT<T>(this string json)
        {
            return JsonConvert.DeserializeObject<T>(json);
        }
    }
}
