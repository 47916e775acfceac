/// <summary>
/// 统计通道
/// </summary>
public enum eChannelType
{
    /// <summary>
    /// Values are implicit ordinals; inserting a member renumbers later ones.
    /// </summary>
    UMeng,
    TalkingData
}
