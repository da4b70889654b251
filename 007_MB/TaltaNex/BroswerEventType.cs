namespace NortaRix
{
    /// <summary>
    /// The type of a JSON message ({"type": ..., "content": ...}) between a browser dialog and
    /// the parent window, in either direction.
    /// </summary>
    public enum BroswerEventType
    {
        Authorization = 0,
        ScanResult = 1,
        KuaiShouAuthorization = 2,
        Letter = 3,
        WeixinAuthorization = 4,
        InitOK = 5,
        AssetClose = 6,
        AddDataSource = 7,
        ShowMaterialDetail = 8,
        SetSwitchEthernet = 9,
        SetExe = 10,
        RestartClient = 11,
        NotRestartClient = 12,
        LoadUri = 13,
        SendPushStreamChartData = 14,
        SendPushStreamSummaryData = 15,
        SendDeviceChartData = 16,
        SendDeviceChartSummartData = 17,
        ChangeBrand = 18,
        Exception = 19,
        InfoMessage = 20,
    }
}
