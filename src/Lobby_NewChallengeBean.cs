using UnityEngine;

/// <summary>
/// 主界面新挑战信息数据
/// </summary>
public class Lobby_NewChallengeBean
{
    /// <summary>
    /// Filled by other code; this class itself has no logic.
    /// </summary>
    public string playerId;
    public string playerNickname;
    /// <summary>
    /// 题库类型，使用选题页面PartManager公布的类型变量
    /// </summary>
    public string questionTypeId;
}
