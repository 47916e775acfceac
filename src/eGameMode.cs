/// <summary>
/// 对战模式
/// </summary>
public enum eGameMode
{
    /// <summary>
    /// Battle is 0, so an unset mode reads as Battle, not Watch.
    /// </summary>
    Battle,
    Watch
}
