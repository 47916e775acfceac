using UnityEngine;

/// <summary>
/// 功能：排行栏绑定的数据实体
/// </summary>
[System.Serializable]
public class Lobby_RankBean 
{
    public int rankId;
    public string rankIndex;            // 当前排行名次
    public string messageTitle;         // 排行栏显示的题目
    public string messageContext;		// 排行栏显示的内容
    public string messageTime;          // 排行栏显示的时间
    public string messageSender;		// 排行栏显示的发送者

}
