/// <summary>
/// 玩家性别
/// </summary>
public enum Gender
{
    /// <summary>
    /// 未知
    /// </summary>
    UNKNOW = 0,

    /// <summary>
    /// 男
    /// </summary>
    MALE = 1,

    /// <summary>
    /// 女
    /// </summary>
    FEMALE = 2
}
