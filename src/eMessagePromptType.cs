/// <summary>
/// 消息提示类型
/// </summary>
public enum eMessagePromptType
{
    /// <summary>
    /// 邮件
    /// </summary>
    Mail,

    /// <summary>
    /// 邮件-挑战历史
    /// </summary>
    MailByChallengeHistory,

    /// <summary>
    /// 邮件-新挑战
    /// </summary>
    MailByNewChallenge,

    /// <summary>
    /// 邮件-普通
    /// </summary>
    MailByNormal,

    /// <summary>
    /// 朋友
    /// </summary>
    Friend,

    /// <summary>
    /// 任务
    /// </summary>
    Task,

    /// <summary>
    /// 设置
    /// </summary>
    Setting
}
