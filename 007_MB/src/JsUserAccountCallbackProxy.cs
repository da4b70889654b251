/*
 * Relays the string argument of SetUserAccountInfo to callback when one is assigned, otherwise
 * ignores the call.
 */
using Miniblink;
using System;

namespace MB
{
    public class JsUserAccountCallbackProxy
    {
        public JsUserAccountCallback callback;

        [NetFunc]
        public void SetUserAccountInfo(String info)
        {
            if (callback!=null)
            {
                callback(info);
            }
        }
    }
}
