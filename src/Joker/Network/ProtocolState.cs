namespace Joker.Network
{
    /// <summary>
    /// 协议状态
    /// </summary>
    public enum ProtocolState
    {
        /// <summary>
        /// 开始状态
        /// </summary>
        Start = 0x01,
 
        /// <summary>
        /// 握手状态
        /// </summary>
        Handshaking = 0x02,
 
        /// <summary>
        /// 工作状态
        /// </summary>
        Working = 0x03,
 
        /// <summary>
        /// 关闭状态
        /// </summary>
        Closed = 0x04
    }
}
