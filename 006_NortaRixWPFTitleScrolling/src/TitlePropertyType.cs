namespace NortaRix.WPFTitle
{
    /// <summary>
    /// The kind of a title element whose properties a plug-in reports.
    /// </summary>
    public enum TitlePropertyType
    {
        TEXT,
    }
}
