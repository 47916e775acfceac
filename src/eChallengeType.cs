/// <summary>
/// 挑战类型
/// </summary>
public enum eChallengeType
{
    /// <summary>
    /// 普通挑战
    /// </summary>
    Normal,
    /// <summary>
    /// 私人挑战
    /// </summary>
    Friend,
    /// <summary>
    /// 练习
    /// </summary>
    Practice
}
