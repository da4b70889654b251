/*
 * Forwards calls on its [NetFunc]-marked methods to public delegate fields that the hosting code
 * assigns. Each method invokes its delegate with the null-conditional operator, so a field left
 * unassigned turns the call into a no-op. String arguments pass through unchanged. AddDataSource
 * alone takes an arbitrary object and serializes it with ObjectToJson before forwarding.
 */
using System;
using VZUtils;
using Miniblink;

namespace MB
{
    public class JsAssetCallbackProxy
    {
        /// <summary>
        /// These are plain fields, not events, so assigning one with = replaces whatever handler it
        /// held before.
        /// </summary>
        public CloseFormCallback closeFormCallback;
        public OpenSmPersonalCallback openSmPersonalCallback;
        public AddDataSourceCallback addDataSourceCallback;
        public ShowMaterialDetailCallback showMaterialDetailCallback;
        public SetSwitchEthernetCallback setSwitchEthernetCallback;

        public SetFormSizeCallback setFormSizeCallback;

        public BindServiceCallback bindServiceCallback;
        public RestartClientCallback restartClientCallback;
        public SaveNotRestatClientCallback saveNotRestatClientCallback;

        /// <summary>
        /// 关闭上层窗口
        /// </summary>
        [NetFunc]
        public void CloseSmPersonal() 
        {
            closeFormCallback?.Invoke();
        }

        /// <summary>
        /// 打开设置窗口
        /// </summary>
        [NetFunc]
        public void openSmPersonal()
        {
            openSmPersonalCallback?.Invoke();
        }

        /// <summary>
        /// 添加数据source
        /// </summary>
        /// <param name="json"></param>
        [NetFunc]
        public void AddDataSource(Object json)
        {
            // Runs before the delegate null check, so serialization happens even when no callback
            // is assigned.
            var jsoninfo = json.ObjectToJson();
            addDataSourceCallback?.Invoke(jsoninfo);
        }

        /// <summary>
        /// 物料详情
        /// </summary>
        /// <param name="json"></param>
        [NetFunc]
        public void ShowMaterialDetail(String json)
        {
            showMaterialDetailCallback?.Invoke(json);
        }

        /// <summary>
        /// 设置交换机
        /// </summary>
        /// <param name="json"></param>
        [NetFunc]
        public void SetSwitchEthernet(String json)
        {
            setSwitchEthernetCallback?.Invoke(json);
        }

        /// <summary>
        /// 设置窗口大小
        /// </summary>
        /// <param name="json"></param>
        [NetFunc]
        public void SetFormSize(String json)
        {
            setFormSizeCallback?.Invoke(json);
        }

        /// <summary>
        /// 绑定服务
        /// </summary>
        [NetFunc]
        public void BindService()
        {
            bindServiceCallback?.Invoke();
        }
        /// <summary>
        /// 重启client
        /// </summary>
        [NetFunc]
        public void RestartClient()
        {
            restartClientCallback?.Invoke();
        }
        /// <summary>
        /// 设置客户端软件选择项
        /// </summary>
        [NetFunc]
        public void SaveNotRestatClient()
        {
            saveNotRestatClientCallback?.Invoke();
        }
    }


}
