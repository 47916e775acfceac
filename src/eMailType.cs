/// <summary>
/// 邮件类型
/// </summary>
public enum eMailType
{
    /// <summary>
    /// Implicit ordinals 0 to 2; appending keeps existing values stable.
    /// </summary>
    Normal,
    ChallengeHistory,
    NewChallenge
}
