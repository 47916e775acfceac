using System.Collections.Generic;

public class NetworkData_MailNormalItemBean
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
    /// 邮件奖励
    /// </summary>
    public Dictionary<string, int> mailRewards = new Dictionary<string, int>();

    /// <summary>
    /// 发件人名称
    /// </summary>
    public string mailSender;

    /// <summary>
    /// 是否已领取奖励
    /// </summary>
    public bool isReceive;

    /// <summary>
    /// 发件时间
    /// </summary>
    public string mailTime;

    /// <summary>
    /// 是否已读
    /// </summary>
    public bool isRead;
}
