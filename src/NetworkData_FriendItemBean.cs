/// <summary>
/// One friend entry. playerState uses 0 for offline, 1 for online and 2 for in game.
/// </summary>
public class NetworkData_FriendItemBean
{
    /// <summary>
    /// ID
    /// </summary>
    public string playerId;

    /// <summary>
    /// 昵称
    /// </summary>
    public string playerNickname;

    /// <summary>
    /// 头像
    /// </summary>
    public string playerPhoto;

    /// <summary>
    /// 头衔（用户自定义）
    /// </summary>
    public string playerTitle;

    /// <summary>
    /// 状态（0：离线，1在线，2游戏中）
    /// </summary>
    public int playerState;

    /// <summary>
    /// 是否已经赠送体力或者发送邮件（是（true）、否（false））
    /// </summary>
    public bool isGivePhysical;
}
