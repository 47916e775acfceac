using Joker.JokerJson;

/// <summary>
/// One match result mail. matchResult uses 0 for a draw, 1 for a win and 2 for a loss. resultData
/// is never filled by the list fetch.
/// </summary>
public class NetworkData_MailChallengeHistoryItemBean
{
    /// <summary>
    /// 邮件Id
    /// </summary>
    public int mailId;

    /// <summary>
    /// 邮件图片
    /// </summary>
    public string mailPhoto;

    /// <summary>
    /// 邮件标题
    /// </summary>
    public string mailTitle;

    /// <summary>
    /// 邮件内容
    /// </summary>
    public string mailContext;


    /// <summary>
    /// 挑战者ID
    /// </summary>
    public string challengerId;

    /// <summary>
    /// 挑战者昵称
    /// </summary>
    public string challengerNickname;




    /// <summary>
    /// 比赛结果（0/平，1/赢，2/输）
    /// </summary>
    public int matchResult;




    /// <summary>
    /// 挑战问题类型ID
    /// </summary>
    public string questionType;

    /// <summary>
    /// 挑战问题类型等级
    /// </summary>
    public int questionTypeLevel;

    /// <summary>
    /// 挑战问题类型最大等级
    /// </summary>
    public int questionTypeMaxLevel;

    /// <summary>
    /// 挑战问题类型经验
    /// </summary>
    public int questionTypeCurrentExperience;

    /// <summary>
    /// 挑战问题类型经验上限
    /// </summary>
    public int questionTypeMaxExperience;

    /// <summary>
    /// 是否是好友（是（true）、否（false））
    /// </summary>
    public bool isFriend;

    /// <summary>
    /// 发件人名称
    /// </summary>
    public string mailSender;

    /// <summary>
    /// 发件时间
    /// </summary>
    public string mailTime;

    /// <summary>
    /// 是否已读
    /// </summary>
    public bool isRead;

    /// <summary>
    /// 是否是机器人（是（true）、否（false））
    /// </summary>
    public bool isRobot;

    /// <summary>
    /// 回放数据
    /// </summary>
    public JsonObject resultData;
}
