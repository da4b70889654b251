using System;
using System.IO;

namespace VZOfficeSDK
{
    /// <summary>
    /// MS WORDS转换为PDF，然后转换为图片
    /// </summary>
    public class MSWordsTOPdfVZOffice : PDFVZOffice
    {
        /// <summary>
        /// 初始化
        /// </summary>
        /// <param name="stream">流</param>
        /// <param name="folder">生成图片的目录</param>
        /// <param name="prefix">生成图片的前缀</param>
        /// <param name="format">生成图片格式</param>
        public MSWordsTOPdfVZOffice(Stream stream, string folder, string prefix, VZSaveImageFormat format)
            : base(ConvertToPDF(stream), folder, prefix, format)
        {

        }

        /// <summary>
        /// 初始化
        /// </summary>
        /// <param name="filePath">文件路径</param>
        /// <param name="folder">生成图片的目录</param>
        /// <param name="prefix">生成图片的前缀</param>
        /// <param name="format">生成图片格式</param>
        public MSWordsTOPdfVZOffice(string filePath, string folder,string prefix , VZSaveImageFormat format)
            : base(MSUtils.ConvertWordsToPDF(filePath), folder,prefix, format)
        {

        }

        /// <summary>
        /// Word只能从文件打开，所以先把流写入临时文件，转换为PDF后删除临时文件
        /// </summary>
        static Stream ConvertToPDF(Stream wordStream)
        {
            string tempPath = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString().Replace("-", "") + ".tmp");
            try
            {
                using (FileStream fileStream = new FileStream(tempPath, FileMode.CreateNew, FileAccess.Write))
                {
                    wordStream.CopyTo(fileStream);
                }
                return MSUtils.ConvertWordsToPDF(tempPath);
            }
            finally
            {
                if (File.Exists(tempPath))
                {
                    try
                    {
                        File.Delete(tempPath);
                    }
                    catch { }
                }
            }
        }

    }
}
