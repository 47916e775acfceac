using UnityEngine;

/// <summary>
/// 功能：玩家信息 - 出题类型实体
/// </summary>
[System.Serializable]
public class Lobby_PlayerInfoQuestionTypeBean
{
    /// <summary>
    /// This is a plain serializable pair of a type name and its level.
    /// </summary>
    public string questionTypeName;     // 最佳出题类型名
    public int questionTypeLevel;       // 出题类型等级

}
