/*
 * Static entry point for the client's JSON messaging: it holds one shared peer, the cached
 * configuration and a single state listener. Connect builds a fresh peer from GetServer and
 * GetConfig, subscribes to its state changes and starts the protocol handshake once the socket is
 * up. Send, Receive and the removal calls forward to the current peer and do nothing while there
 * is none. State changes reach the listener after the configured delay through the countdown
 * singleton, and the check methods read a reply's code field, where -100 marks a send that used up
 * its retries.
 */
using Joker.Network;
using Joker.Config;
using System;
using Joker.JokerJson;
using Joker.Log;
using UnityEngine;

namespace Joker.Network
{
    /// <summary>
    /// 客户端与服务器通讯类（Json数据形式）
    /// </summary>
    public class JokerNetwork
    {
        #region 属性字段

        /// <summary>
        /// Json网络配置
        /// </summary>
        private static JokerNetworkConfig jokerNetworkConfig;
        /// <summary>
        /// Pomelo网络连接者
        /// </summary>
        public static JokerNetworkPeer jokerNetworkPeer;
        /// <summary>
        /// 网络状态
        /// </summary>
        private static eNetworkState networkState;
        /// <summary>
        /// 网络状态回调
        /// </summary>
        private static Action<eNetworkState> networkStateCallback;
        /// <summary>
        /// 网络连接开关
        /// </summary>
        private static bool connectSwitch;

        #endregion

        #region 构造方法
        /// <summary>
        /// 构造方法
        /// </summary>
        static JokerNetwork()
        {
            // Unity keeps running the player loop while the application is not focused.
            Application.runInBackground = true;

            #region 启动协程管理

            // Runs once, on first use of this class, so the countdown used for delayed callbacks
            // is initialised.
            JokerNetworkCountdown.Instance.Initial();

            #endregion
        }

        #endregion

        #region 连接控制

        /// <summary>
        /// 连接
        /// </summary>
        /// <param name="callBack">连接完成回调</param>
        public static void Connect(Action<bool> callBack)
        {
            // Resetting the switch and releasing the old peer means a second Connect always starts
            // a fresh peer.
            connectSwitch = false;
            // Registrations live in the peer, so the old peer's pending sends and Receive handlers
            // are dropped with it and must be registered again after reconnecting.
            if (jokerNetworkPeer != null) jokerNetworkPeer.Dispose();
            jokerNetworkPeer = null;

            jokerNetworkPeer = new JokerNetworkPeer();

            #region 初始化client事件

            // Error and TimeOut reach callers only through this subscription and the listener from
            // AddNetworkStateChangedCallback, because callBack below runs on success only.
            jokerNetworkPeer.NetworkStateChangedEvent += (state) => { NetworkStateChanged(state); };

            #endregion

            JokerNetworkDebug.Log("正在连接服务器:" + GetServer().serverAddress + ":" + GetServer().serverPort);

            // Initial resolves the host to its first IPv4 address and throws if there is none;
            // outside the web player and WebGL platforms it also blocks this thread for up to
            // connectTimeout milliseconds while it waits for the connect.
            jokerNetworkPeer.Initial(GetServer().serverAddress, GetServer().serverPort,
                GetConfig().protocolType, GetConfig().connectTimeout, delegate
                {
                    // Runs from the socket's connect callback after the Connected state, so the
                    // handshake starts only on an open socket and callBack always receives true.
                    jokerNetworkPeer.Connect();
                    connectSwitch = true;
                    callBack(connectSwitch);
                });
        }

        #endregion

        #region 消息控制

        /// <summary>
        /// 发送消息
        /// Network Send
        /// </summary>
        /// <param name="operationCode"></param>
        /// <param name="sendMessage"></param>
        public static void Send(string operationCode, JsonObject sendMessage)
        {
            // A null callback still registers a slot, so timeouts and retries still happen; only
            // the final delivery is skipped.
            Send(operationCode, sendMessage, null);
        }
        /// <summary>
        /// 发送消息
        /// Network Send
        /// </summary>
        /// <param name="operationCode"></param>
        /// <param name="sendMessage"></param>
        /// <param name="callBack"></param>
        public static void Send(string operationCode, JsonObject sendMessage, Action<JsonObject> callBack)
        {
            // Without a peer the message is dropped, and no reply or timeout result ever arrives.
            if (jokerNetworkPeer != null) jokerNetworkPeer.Send(operationCode, sendMessage, callBack);
        }
        /// <summary>
        /// 发送消息
        /// Network Send
        /// </summary>
        /// <param name="operationCode"></param>
        /// <param name="sendMessage"></param>
        /// <param name="callBack"></param>
        public static void Send(string operationCode, JsonObject sendMessage, Action<JsonObject> callBack, int requestCount)
        {
            if (jokerNetworkPeer != null) jokerNetworkPeer.Send(operationCode, sendMessage, callBack, requestCount);
        }
        /// <summary>
        /// Retry path for send slots: surplusRequestCount is already decremented, while
        /// totalRequestCount keeps the original budget.
        /// </summary>
        public static void Send(string operationCode, JsonObject sendMessage, Action<JsonObject> callBack, int surplusRequestCount, int totalRequestCount)
        {
            if (jokerNetworkPeer != null) jokerNetworkPeer.Send(operationCode, sendMessage, callBack, surplusRequestCount, totalRequestCount);
        }
        /// <summary>
        /// 移除发送消息
        /// Remove Send
        /// </summary>
        /// <param name="operationCode"></param>
        public static void RemoveSendCallback(string operationCode)
        {
            // Retires every pending request with this code, so neither its reply nor its timeout
            // reaches the callback.
            if (jokerNetworkPeer != null) jokerNetworkPeer.RemoveSendCallback(operationCode);
        }

        /// <summary>
        /// 接收推送消息
        /// Network Notify 
        /// </summary>
        /// <param name="eventName">对方请求的事件名称</param>
        /// <param name="callBack">回调方法</param>
        public static void Receive(string eventName, Action<JsonObject> callBack)
        {
            // Handlers accumulate, so registering one twice makes it run twice per push.
            if (jokerNetworkPeer != null) jokerNetworkPeer.Receive(eventName, callBack);
        }
        /// <summary>
        /// 移除接收消息
        /// </summary>
        /// <param name="eventName"></param>
        public static void RemoveReceive(string eventName)
        {
            if (jokerNetworkPeer != null) jokerNetworkPeer.RemoveReceive(eventName);
        }

        #endregion

        #region 断开连接

        /// <summary>
        /// 断开连接
        /// </summary>
        public static void Disconnect()
        {
            // When a peer exists, Disconnected is reported after the dispose and reaches the
            // listener after the configured delay, like any other state.
            if (jokerNetworkPeer != null) jokerNetworkPeer.Disconnect();
            JokerNetworkDebug.Log("断开连接");
        }

        #endregion

        #region 网络状态改变事件

        /// <summary>
        /// 网络状态改变事件
        /// </summary>
        /// <param name="callBack"></param>
        public static void AddNetworkStateChangedCallback(Action<eNetworkState> callBack)
        {
            // Replaces the previous listener; only one is kept.
            networkStateCallback = callBack;
        }
        /// <summary>
        /// 网络状态改变域
        /// </summary>
        /// <param name="state"></param>
        private static void NetworkStateChanged(eNetworkState state)
        {
            // The state is stored now and reported later: each change schedules
            // InvokeNetworkStateChanged after delayTime, and that call reads this field when it
            // fires. If Connected follows Connecting within the delay, both scheduled calls report
            // Connected.
            networkState = state;

            #region 创建协程

            JokerNetworkCountdown.Instance.StartCountdown(GetConfig().delayTime, delegate
            {
                InvokeNetworkStateChanged();
            });

            #endregion

            JokerNetworkDebug.Log("当前网络状态:" + networkState.ToString());
        }
        /// <summary>
        /// 状态改变事件回调
        /// </summary>
        private static void InvokeNetworkStateChanged()
        {
            if (networkStateCallback != null) networkStateCallback.Invoke(networkState);
        }

        #endregion

        #region 数据监测

        /// <summary>
        /// 检测数据合法性
        /// </summary>
        /// <param name="jsonObject"></param>
        /// <returns></returns>
        public static bool CheckDataLegitimacy(JsonObject jsonObject)
        {
            return CheckDataLegitimacy(jsonObject, eCheckDataLegitimacyCodeState.Any);
        }
        /// <summary>
        /// 检测数据合法性
        /// </summary>
        /// <param name="jsonObject"></param>
        /// <param name="codeState"></param>
        /// <returns></returns>
        public static bool CheckDataLegitimacy(JsonObject jsonObject, eCheckDataLegitimacyCodeState codeState)
        {
            if (jsonObject == null || string.IsNullOrEmpty(jsonObject.ToString())) return false;

            // Replies without a code pass. With Any, {code: 500} passes and {code: -100} fails;
            // with Success, only code 200 passes.
            if (jsonObject.ContainsKey("code"))
            {
                // -100 is the code a send slot writes itself after its final timeout.
                if (Convert.ToInt32(jsonObject["code"]) == -100) return false;

                if (codeState == eCheckDataLegitimacyCodeState.Success)
                {
                    if (Convert.ToInt32(jsonObject["code"]) != 200) return false;
                }
            }

            return true;
        }
        /// <summary>
        /// 检测是否超时
        /// </summary>
        /// <param name="jsonObject"></param>
        /// <returns></returns>
        public static bool CheckTimeout(JsonObject jsonObject)
        {
            // There is no null check here, unlike CheckDataLegitimacy, so callers must pass a
            // non-null reply.
            if (jsonObject.ContainsKey("code") && Convert.ToInt32(jsonObject["code"]) == -100) return true;

            return false;
        }
        #endregion

        #region 配置

        /// <summary>
        /// 获取服务器配置
        /// </summary>
        /// <returns></returns>
        public static JokerNetworkConfig GetConfig()
        {
            // The configuration is loaded once and cached until ResetConfig, which also discards
            // SetServer changes.
            if (jokerNetworkConfig != null) return jokerNetworkConfig;

            // Resources.Load returns null when no such asset exists, and the copying below then
            // throws.
            var orgConfig = (JokerNetworkConfig)Resources.Load("JokerNetworkConfig", typeof(JokerNetworkConfig));

            // This is a field-by-field copy with rebuilt server entries, so SetServer never writes
            // into the loaded asset.
            jokerNetworkConfig = new JokerNetworkConfig();
            jokerNetworkConfig.serverType = orgConfig.serverType;
            jokerNetworkConfig.gameServer = new JokerNetworkConfigServerProperty(orgConfig.gameServer.serverAddress, orgConfig.gameServer.serverPort);
            jokerNetworkConfig.testServer = new JokerNetworkConfigServerProperty(orgConfig.testServer.serverAddress, orgConfig.testServer.serverPort);
            jokerNetworkConfig.protocolType = orgConfig.protocolType;
            jokerNetworkConfig.connectTimeout = orgConfig.connectTimeout;
            jokerNetworkConfig.reConnectCount = orgConfig.reConnectCount;
            jokerNetworkConfig.reConnectSpan = orgConfig.reConnectSpan;
            jokerNetworkConfig.delayTime = orgConfig.delayTime;
            jokerNetworkConfig.sendTimeout = orgConfig.sendTimeout;
            jokerNetworkConfig.sendTimeoutCount = orgConfig.sendTimeoutCount;

            return jokerNetworkConfig;
        }
        /// <summary>
        /// 设置服务器
        /// </summary>
        /// <param name="serverAddress"></param>
        /// <param name="serverPort"></param>
        public static void SetServer(string serverAddress, int serverPort)
        {
            // With serverType Game both entries take the new address; otherwise only testServer
            // does. Either way GetServer returns it, and it takes effect at the next Connect.
            if (GetConfig().serverType == eServerType.Game)
            {
                GetConfig().gameServer.serverAddress = serverAddress;
                GetConfig().gameServer.serverPort = serverPort;
            }

            GetConfig().testServer.serverAddress = serverAddress;
            GetConfig().testServer.serverPort = serverPort;
        }
        /// <summary>
        /// 重制配置
        /// </summary>
        public static void ResetConfig()
        { jokerNetworkConfig = null; }
        /// <summary>
        /// 获取服务器信息
        /// </summary>
        /// <returns></returns>
        public static JokerNetworkConfigServerProperty GetServer()
        {
            // Every type other than Game falls back to testServer.
            if (GetConfig().serverType == eServerType.Game) return GetConfig().gameServer;
            return GetConfig().testServer;
        }
        #endregion
    }
}
