public class NetworkData_MailNewChallengeItemBean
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
}
