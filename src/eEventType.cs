/// <summary>
/// 事件类型
/// </summary>
public enum eEventType
{
    /// <summary>
    /// CoinUpdate is the only member and also the default 0.
    /// </summary>
    CoinUpdate
}
