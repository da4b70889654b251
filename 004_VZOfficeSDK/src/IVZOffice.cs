using System.Collections.Generic;

namespace VZOfficeSDK
{
    /// <summary>
    /// An office file turned into one image per page.
    /// </summary>
    public interface IVZOffice
    {
        int PageCount { get; }

        string GetPage(int index);

        string GetPage(int index, bool cacheNearby);

        List<string> GetAllPageFullPath();
    }
}
