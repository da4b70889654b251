/*
 * Bundles the settings for opening a Miniblink window: owner handle, title, size, proxy, start
 * URI, injected scripts and load callbacks. The three Create overloads fill different subsets of
 * these properties through object initializers. Properties an overload doesn't set keep their
 * defaults. IsTransparent stays null and FllowTitle false unless they are assigned afterwards, and
 * only the longest overload sets MainUriLoadEndCallback.
 */
using System;
using System.Drawing;



namespace MB
{
    public class CreateMBParam
    {
        public IntPtr Opener { set; get; }
        public String Title { set; get; }
        public Size Size { set; get; }
        public Object Proxy { set; get; }

        public String Uri { set; get; }
        public Action<Miniblink.MiniblinkForm, Miniblink.NetResponseEventArgs> UriLoadEndCallback { set; get; }
        public String[] JSScripts { set; get; }
        public Action<Miniblink.MiniblinkForm, Miniblink.LoadUrlEndArgs> MainUriLoadEndCallback { get; set; }
        /// <summary>
        /// Has three states: null when never assigned, which is the case after any Create overload,
        /// otherwise true or false.
        /// </summary>
        public Boolean? IsTransparent { get; set; }
        public Boolean FllowTitle { get; set; }

        /// <summary>
        /// With no trailing script arguments, params makes JSScripts an empty array rather than
        /// null.
        /// </summary>
        public static CreateMBParam Create(IntPtr opener,String title, Size size, String uri,Object proxy,Action<Miniblink.MiniblinkForm,Miniblink.NetResponseEventArgs> uriLoadEndCallback,params String[] jsScripts)
        {
            return new CreateMBParam
            {
                Opener = opener,
                Title = title,
                Size = size,
                Uri = uri,
                Proxy = proxy,
                UriLoadEndCallback = uriLoadEndCallback,
                JSScripts = jsScripts,
            };
        }
        /// <summary>
        /// Leaves UriLoadEndCallback, JSScripts and MainUriLoadEndCallback null.
        /// </summary>
        public static CreateMBParam Create(IntPtr opener, String title, Size size, String uri, Object proxy)
        {
            return new CreateMBParam
            {
                Opener = opener,
                Title = title,
                Size = size,
                Uri = uri,
                Proxy = proxy
            };
        }

        public static CreateMBParam Create(IntPtr opener, String title, Size size, String uri, Object proxy, Action<Miniblink.MiniblinkForm, Miniblink.NetResponseEventArgs> uriLoadEndCallback, Action<Miniblink.MiniblinkForm, Miniblink.LoadUrlEndArgs> mainUriLoadEndCallback, params String[] jsScripts)
        {
            return new CreateMBParam
            {
                Opener = opener,
                Title = title,
                Size = size,
                Uri = uri,
                Proxy = proxy,
                UriLoadEndCallback = uriLoadEndCallback,
                JSScripts = jsScripts,
                MainUriLoadEndCallback = mainUriLoadEndCallback
            };
        }
    }
}
