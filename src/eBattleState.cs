/// <summary>
/// 战斗状态
/// </summary>
public enum eBattleState
{
    /// <summary>
    /// Start is 0, so a fresh or zeroed field reads as Start.
    /// </summary>
    Start,
    Battle,
    Finish
}
