/*
 * Holds the company ranking reply: the company's own rank, a player count and the ranked rows;
 * Initial resets them for reuse.
 */
using UnityEngine;
using System.Collections.Generic;

public class NetworkData_RankCompanyBean
{
    public int companyRanking;
    public int playerCount;
    public List<NetworkData_RankCompanyItemBean> itemBeans = new List<NetworkData_RankCompanyItemBean>();

    /// <summary>
    /// 初始化公司排行榜信息
    /// </summary>
    public void Initial()
    {
        this.companyRanking = 0;
        this.playerCount = 0;
        this.itemBeans.Clear();
    }
}
