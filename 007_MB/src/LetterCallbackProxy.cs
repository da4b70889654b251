/*
 * Hands the json string of SetResult to callback, and ignores the call while none is assigned.
 */
using Miniblink;
using System;

namespace MB
{
    public class LetterCallbackProxy
    {
        public JsLetterCallback callback;

        [NetFunc]
        public void SetResult(String json)
        {
            callback?.Invoke(json);
        }
    }
}
