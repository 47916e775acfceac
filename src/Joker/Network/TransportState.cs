namespace Joker.Network
{
    /// <summary>
    /// 传输状态
    /// </summary>
    public enum TransportState
    {
        /// <summary>
        /// 读包头状态
        /// </summary>
        ReadHead = 0x01,
 
        /// <summary>
        /// 读包体状态
        /// </summary>
        ReadBody = 0x02,
 
        /// <summary>
        /// 关闭状态
        /// </summary>
        Closed = 0x03
    }
}
