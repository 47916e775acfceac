/// <summary>
/// 比赛信息
/// </summary>
public class Battle_MatchInfo
{
    /// <summary>
    /// 比赛Id
    /// </summary>
    private static int matchId;

    /// <summary>
    /// 设置比赛Id
    /// </summary>
    /// <param name="tMatchId">当前比赛Id</param>
    public static void SetMatchId(int tMatchId)
    {
        // The match id is static, so it is shared by the whole process and stays set across scenes
        // until it is changed.
        matchId = tMatchId;
    }

    /// <summary>
    /// 获取比赛Id
    /// </summary>
    /// <returns>当前比赛Id</returns>
    public static int GetMatchId()
    {
        return matchId;
    }
}
