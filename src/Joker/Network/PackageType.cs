namespace Joker.Network
{
    /// <summary>
    /// 数据包类型
    /// </summary>
    public enum PackageType
    {
        /// <summary>
        /// 握手请求
        /// </summary>
        HandShake = 0x01,
 
        /// <summary>
        /// 握手响应
        /// </summary>
        HandShake_Ack = 0x02,
 
        /// <summary>
        /// 心跳包
        /// </summary>
        HeartBeat = 0x03,
 
        /// <summary>
        /// 数据包
        /// </summary>
        Data = 0x04,
 
        /// <summary>
        /// 关闭连接
        /// </summary>
        Kick = 0x05
    }
}
