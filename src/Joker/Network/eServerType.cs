namespace Joker.Network
{
    /// <summary>
    /// 服务器类型
    /// </summary>
    public enum eServerType
    {
        /// <summary>
        /// 游戏服务器
        /// </summary>
        Game = 0,

        /// <summary>
        /// 测试服务器
        /// </summary>
        Test = 1
    }
}
