/// <summary>
/// Snapshot of the player's currencies and stamina timers; times are in seconds, as the field
/// comments state.
/// </summary>
public class NetworkData_CurrencyBean
{
    /// <summary>
    /// 金额
    /// </summary>
    public int coinCount;

    /// <summary>
    /// 钻石
    /// </summary>
    public int diamondCount;

    /// <summary>
    /// 体力
    /// </summary>
    public int physicalCount;

    /// <summary>
    /// 最大体力
    /// </summary>
    public int maxPhysicalCount;

    /// <summary>
    /// 总体力恢复时间（秒）
    /// </summary>
    public int physicalRecoveryTime;

    /// <summary>
    /// 体力恢复剩余时间（秒）
    /// </summary>
    public int physicalRecoverySurplusTime;

    /// <summary>
    /// 钻石兑换金额
    /// </summary>
    public int diamondExchangeCoin;

    /// <summary>
    /// 钻石兑换体力
    /// </summary>
    public int diamondExchangePhysical;

    /// <summary>
    /// Resets every field to zero so that a failed parse never leaves values from an earlier reply
    /// mixed in.
    /// </summary>
    public void Initial()
    {
        coinCount = 0;
        diamondCount = 0;
        physicalCount = 0;
        maxPhysicalCount = 0;
        physicalRecoveryTime = 0;
        physicalRecoverySurplusTime = 0;
        diamondExchangeCoin = 0;
        diamondExchangePhysical = 0;
    }
}
