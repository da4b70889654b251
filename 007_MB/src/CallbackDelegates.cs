/*
 * Only delegate types are declared here: twelve void signatures, seven taking one String and five
 * taking none, so no callback hands a value back to whoever invokes it.
 */
using System;

namespace MB
{
    // The callbacks the Js*Proxy classes forward the page's calls to.
    public delegate void JsUserAccountCallback(String info);
    public delegate void ScanOKHandler(String info);
    public delegate void JsLetterCallback(String json);

    public delegate void CloseFormCallback();
    public delegate void OpenSmPersonalCallback();
    public delegate void AddDataSourceCallback(String json);
    public delegate void ShowMaterialDetailCallback(String json);
    public delegate void SetSwitchEthernetCallback(String json);
    public delegate void SetFormSizeCallback(String json);
    public delegate void BindServiceCallback();
    public delegate void RestartClientCallback();
    public delegate void SaveNotRestatClientCallback();
}
