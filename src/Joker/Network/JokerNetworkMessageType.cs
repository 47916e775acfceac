namespace Joker.Network
{
    /// <summary>
    /// 消息类型
    /// </summary>
    public enum JokerNetworkMessageType
    {
        /// <summary>
        /// 请求
        /// </summary>
        Request = 0,

        /// <summary>
        /// 通知
        /// </summary>
        Notify = 1,

        /// <summary>
        /// 响应
        /// </summary>
        Response = 2,

        /// <summary>
        /// 推送
        /// </summary>
        Push = 3
    }
}
