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
            : base(stream, folder, prefix, format)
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

    }
}
