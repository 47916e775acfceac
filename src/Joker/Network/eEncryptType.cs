namespace Joker.Network
{
    /// <summary>
    /// 加密类型
    /// </summary>
    public enum eEncryptType
    {
        /// <summary>
        /// 不使用加密
        /// </summary>
        No = 0,

        /// <summary>
        /// DES加密
        /// </summary>
        DES = 1,

        /// <summary>
        /// AES加密
        /// </summary>
        AES = 2
    }
}
