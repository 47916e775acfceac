using System.Collections.Generic;

/// <summary>
/// 比赛
/// </summary>
public class NetworkData_MatchBean
{
    /// <summary>
    /// 比赛总条数
    /// </summary>
    public int matchCount;

    /// <summary>
    /// 比赛列表
    /// </summary>
    public List<NetworkData_MatchItemBean> itemBeans = new List<NetworkData_MatchItemBean>();

    /// <summary>
    /// Resets the list before each parse. matchCount is reset but is never filled by the fetch.
    /// </summary>
    public void Initial()
    {
        matchCount = 0;
        itemBeans.Clear();
    }
}
