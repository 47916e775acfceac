using UnityEngine;

/// <summary>
/// 挑战界面-选择问题类型-问题类型数据
/// </summary>
public class Lobby_ChallengeSelectQuestionTypeBean
{
    /// <summary>
    /// 类型id
    /// </summary>
    public string typeId;

    /// <summary>
    /// 类型名称
    /// </summary>
    public string typeName;

    /// <summary>
    /// 类型简介
    /// </summary>
    public string typeBrief;

    /// <summary>
    /// 当前等级
    /// </summary>
    public int typeCurrentLevel;

    /// <summary>
    /// 最大等级
    /// </summary>
    public int typeMaxLevel;

    /// <summary>
    /// 当前等级经验值
    /// </summary>
    public int typeCurrentExperience;

    /// <summary>
    /// 等级总经验值
    /// </summary>
    public int typeMaxExperience;
}
