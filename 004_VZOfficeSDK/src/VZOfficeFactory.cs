/*
 * Picks a converter for a file from its lowercased extension and returns an instance that has
 * already opened the file. For word-processing and presentation extensions, several converter
 * types are tried in order through reflection. The first whose constructor succeeds is returned,
 * and each failure is collected. Spreadsheets and PDFs map to a single converter. Any other
 * extension, including none, throws NotSupportedException. Constructors open the document, so a
 * failed open is what moves the search to the next type.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;

namespace VZOfficeSDK
{
    public static class VZOfficeFactory
    {
        public static VZOffice GetVZOffice(string filePath, string folder, string prefix, VZSaveImageFormat format, int inputWidth = 1920, int inputHeight = 1080)
        {
            // Path.GetExtension keeps the dot, so "Report.DOCX" becomes ".docx". A path without an
            // extension gives an empty string, which reaches NotSupportedException.
            string ext = Path.GetExtension(filePath);
            if (!string.IsNullOrEmpty(ext))
            {
                ext = ext.ToLower();
            }

            // Each converter's failure, given with the exception when none of them opens the file.
            List<Exception> errors = new List<Exception>();
            switch (ext)
            {
                case ".doc":
                case ".docx":
                case ".rtf":
                case ".html":
                case ".xps":
                case ".epub":
                case ".docm":
                case ".dotx":
                case ".dot":
                case ".txt":
                    // The array order is the order of preference: the first type whose constructor
                    // does not throw is returned.
                    var typeWords = new Type[] { typeof(MSWordsTOPdfVZOffice), typeof(WordsVZOffice), typeof(MSWordsVZOffice)};

                    for(int i = 0; i < typeWords.Length; i++)
                    {
                        Type typ = typeWords[i];
                        try
                        {
                            object[] args = new object[] { filePath, folder, prefix, format };
                            // Each type needs a public constructor taking (string, string, string,
                            // VZSaveImageFormat). CreateInstance wraps constructor exceptions in
                            // TargetInvocationException, so the inner exception is what gets
                            // recorded.
                            return (VZOffice)Activator.CreateInstance(typ, BindingFlags.CreateInstance, Type.DefaultBinder, args, CultureInfo.CurrentCulture);
                        }
                        catch (Exception e) {
                            errors.Add(e.InnerException ?? e);
                            continue;
                        }
                    }

                    // Reached only when every type failed. errors then holds one exception per
                    // type tried.
                    throw new AggregateException("No converter could open " + filePath, errors);
                case ".ppt":
                case ".pptx":
                case ".pps":
                case ".odp":
                case ".ppsx":
                    // Works the same way as the word-processing list, with its own order of
                    // preference.
                    var typePowerpoint = new Type[] { typeof(MSPPTToPdfVZOffice),typeof(AsposePPTVZOffice), typeof(MSPPTVZOffice) };

                    for (int i = 0; i < typePowerpoint.Length; i++)
                    {
                        Type typ = typePowerpoint[i];
                        try
                        {
                            object[] args = new object[] { filePath, folder, prefix, format };
                            return (VZOffice)Activator.CreateInstance(typ, BindingFlags.CreateInstance, Type.DefaultBinder, args, CultureInfo.CurrentCulture);
                        }
                        catch (Exception e)
                        {
                            errors.Add(e.InnerException ?? e);
                            continue;
                        }
                    }
                    throw new AggregateException("No converter could open " + filePath, errors);
                case ".xls":
                case ".xlsx":
                case ".csv":
                case ".ods":
                case ".xlsb":
                    // Only spreadsheets receive inputWidth and inputHeight, which default to 1920
                    // by 1080.
                    return new ExcelVZOffice(filePath, folder, prefix, format, inputWidth, inputHeight);
                case ".pdf":
                    // PDFs have a single converter, so a failed open throws straight to the
                    // caller.
                    return new PDFVZOffice(filePath, folder, prefix, format);

            }

            throw new NotSupportedException(ext);
        }

    }


}
