namespace VZOfficeSDK
{
    /// <summary>
    /// Image format of the page files; the file extension is the lower-cased name.
    /// </summary>
    public enum VZSaveImageFormat
    {
        PNG,
        BMP,
        JPEG
    }
}
