using System.Collections.Generic;

/// <summary>
/// One open match: its id, its room name and the nicknames of the players in it.
/// </summary>
public class NetworkData_MatchItemBean
{
    /// <summary>
    /// 比赛Id
    /// </summary>
    public string matchId;

    /// <summary>
    /// 房间名（如：对手房间1）
    /// </summary>
    public string roomName;

    /// <summary>
    /// 玩家昵称列表
    /// </summary>
    public List<string> playerNicknames = new List<string>();
}
