/// <summary>
/// 倒计时类型
/// </summary>
public enum eCountdownType : byte
{
    /// <summary>
    /// Byte-backed, so any added member must fit in 0 through 255.
    /// </summary>
    None = 0x00,
    /// <summary>
    /// 未指定类型
    /// </summary>
    Unspecified = 0x01,

}
