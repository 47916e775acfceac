/// <summary>
/// 匹配类型
/// </summary>
public enum eMatchType
{
    /// <summary>
    /// Challenge is 0; add new members at the end to keep numbers.
    /// </summary>
    Challenge,
    Endless,
    Practice,
    Friend,
    Watch,
    Playback
}
