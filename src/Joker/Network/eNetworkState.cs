namespace Joker.Network
{
    /// <summary>
    /// Explicit values 0 to 5 keep numbers stable if members are reordered; Closed, being 0, is the
    /// default.
    /// </summary>
    public enum eNetworkState
    {
        /// <summary>
        /// 已关闭
        /// </summary>
        Closed = 0x00,

        /// <summary>
        /// 连接中
        /// </summary>
        Connecting = 0x01,

        /// <summary>
        /// 已连接
        /// </summary>
        Connected = 0x02,

        /// <summary>
        /// 已断开
        /// </summary>
        Disconnected = 0x03,

        /// <summary>
        /// 超时
        /// </summary>
        TimeOut = 0x04,

        /// <summary>
        /// 网络错误
        /// </summary>
        Error = 0x05
    }
}
