namespace Joker.Network
{
    /// <summary>
    /// 压缩类型
    /// </summary>
    public enum eCompressType
    {
        /// <summary>
        /// 不使用压缩
        /// </summary>
        No = 0,

        /// <summary>
        /// 使用Zip类压缩
        /// </summary>
        ZipLib = 1
    }
}
