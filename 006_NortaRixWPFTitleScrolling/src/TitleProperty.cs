using System.Collections.Generic;

namespace NortaRix.WPFTitle
{
    /// <summary>
    /// The properties of one element of a title, as a plug-in reports them to the host: the
    /// element's display name and its property values by key, all as text.
    /// </summary>
    public class TitleProperty
    {
        public TitlePropertyType type;

        public string element;

        public Dictionary<string, string> properties = new Dictionary<string, string>();
    }
}
