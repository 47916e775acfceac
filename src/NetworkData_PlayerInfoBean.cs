/*
 * Holds one player's profile as read from a reply: battle win, draw and loss counts, two per-type
 * level maps, answer totals, the endless best score and the friend flag. Initial returns every
 * field to its empty value and clears both dictionaries in place, so a single instance can be
 * reused across lookups.
 */
using UnityEngine;
using System.Collections.Generic;

public class NetworkData_PlayerInfoBean
{
    public string playerId;
    public string playerNickname;
    public int battleFailureCount;
    public int battleTiedCount;
    public int battleVictoryCount;
    /// <summary>
    /// 最近对战题型
    /// </summary>
    public Dictionary<string, int> latelyBattleQuestionTypes = new Dictionary<string, int>();
    /// <summary>
    /// 最擅长的题型
    /// </summary>
    public Dictionary<string, int> bestSkilfulQuestionTypes = new Dictionary<string, int>();
    /// <summary>
    /// 作答总时间
    /// </summary>
    public int answerTotalTime;
    /// <summary>
    /// 总分
    /// </summary>
    public int totalScore;
    /// <summary>
    /// 总题目
    /// </summary>
    public int totalQuestion;
    /// <summary>
    /// 无尽答题最高分数
    /// </summary>
    public int endlessBestScore;
    /// <summary>
    /// 是否为好友
    /// </summary>
    public bool isFriend;

    /// <summary>
    /// 初始化玩家信息
    /// </summary>
    public void Initial()
    {
        this.playerId = string.Empty;
        this.playerNickname = string.Empty;
        this.battleFailureCount = 0;
        this.battleTiedCount = 0;
        this.battleVictoryCount = 0;
        // The dictionaries are cleared, not replaced, so any other reference to these maps also
        // sees them empty.
        this.latelyBattleQuestionTypes.Clear();
        this.bestSkilfulQuestionTypes.Clear();
        this.answerTotalTime = 0;
        this.totalScore = 0;
        this.totalQuestion = 0;
        this.endlessBestScore = 0;
        this.isFriend = false;
    }
}
