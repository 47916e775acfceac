using System;
using System.Net.Sockets;
using Joker.Network;
using UnityEngine;

namespace Joker.Config
{
    /// <summary>
    /// 网络配置（Resources/JokerNetworkConfig）
    /// </summary>
    public class JokerNetworkConfig : ScriptableObject
    {
        /// <summary>
        /// 服务器类型
        /// </summary>
        public eServerType serverType;
        /// <summary>
        /// 游戏服务器
        /// </summary>
        public JokerNetworkConfigServerProperty gameServer;
        /// <summary>
        /// 测试服务器
        /// </summary>
        public JokerNetworkConfigServerProperty testServer;
        /// <summary>
        /// 协议类型
        /// </summary>
        public ProtocolType protocolType;
        /// <summary>
        /// 连接超时时间(单位:毫秒)
        /// </summary>
        public int connectTimeout;
        /// <summary>
        /// 重连次数
        /// </summary>
        public int reConnectCount;
        /// <summary>
        /// 重连间隔(单位:秒)
        /// </summary>
        public float reConnectSpan;
        /// <summary>
        /// 回调延迟时间(单位:秒)
        /// </summary>
        public float delayTime;
        /// <summary>
        /// 发送超时时间(单位:秒)
        /// </summary>
        public float sendTimeout;
        /// <summary>
        /// 发送超时次数
        /// </summary>
        public int sendTimeoutCount;
    }

    /// <summary>
    /// 服务器地址
    /// </summary>
    [Serializable]
    public class JokerNetworkConfigServerProperty
    {
        /// <summary>
        /// 服务器地址
        /// </summary>
        public string serverAddress;
        /// <summary>
        /// 服务器端口
        /// </summary>
        public int serverPort;

        public JokerNetworkConfigServerProperty(string serverAddress, int serverPort)
        {
            this.serverAddress = serverAddress;
            this.serverPort = serverPort;
        }
    }
}
