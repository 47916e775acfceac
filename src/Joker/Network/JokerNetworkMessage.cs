using Joker.JokerJson;

namespace Joker.Network
{
    /// <summary>
    /// 网络消息
    /// </summary>
    public class JokerNetworkMessage
    {
        /// <summary>
        /// 消息类型
        /// </summary>
        public JokerNetworkMessageType type;
        /// <summary>
        /// 请求Id（请求与响应）
        /// </summary>
        public uint id;
        /// <summary>
        /// 操作代码（路由）
        /// </summary>
        public string operationCode;
        /// <summary>
        /// 数据
        /// </summary>
        public JsonObject data;
    }
}
