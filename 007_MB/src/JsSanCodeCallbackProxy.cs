/*
 * Passes the string given to ScanOK on to callback, and does nothing while callback is null.
 */
using Miniblink;
using System;

namespace MB
{
    public class JsSanCodeCallbackProxy
    {
        public ScanOKHandler callback;

        [NetFunc]
        public void ScanOK(String info)
        {
            if (callback!=null)
            {
                callback(info);
            }
        }
    }
}
