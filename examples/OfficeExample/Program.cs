using System;
using VZOfficeSDK;

namespace OfficeExample
{
    /// <summary>
    /// OfficeExample &lt;file&gt; &lt;folder&gt;: turns an office file into one PNG per page in folder and
    /// prints the page count and each page's image path.
    /// </summary>
    internal static class Program
    {
        private static int Main(string[] args)
        {
            if (args.Length != 2)
            {
                Console.Error.WriteLine("usage: OfficeExample <file> <folder>");
                return 2;
            }
            VZOffice office;
            try
            {
                office = VZOfficeFactory.GetVZOffice(args[0], args[1], "page", VZSaveImageFormat.PNG);
            }
            catch (AggregateException e)
            {
                // Every converter of the file's kind failed: one line for each one's cause.
                Console.Error.WriteLine("No converter could open " + args[0]);
                foreach (Exception cause in e.InnerExceptions)
                {
                    Console.Error.WriteLine("  " + cause.GetType().Name + ": " + cause.Message);
                }
                return 1;
            }
            using (office)
            {
                Console.WriteLine("pages: " + office.PageCount);
                for (int i = 0; i < office.PageCount; i++)
                {
                    Console.WriteLine(office.GetPage(i));
                }
            }
            return 0;
        }
    }
}
