/*
 * Holds the personal ranking reply: the player's own rank and score plus the ranked rows; Initial
 * zeroes and clears them so one instance can be reused.
 */
using UnityEngine;
using System.Collections.Generic;

public class NetworkData_RankPersonalBean
{
    public int selfRanking;
    public int selfScore;
    public List<NetworkData_RankPersonalItemBean> itemBeans = new List<NetworkData_RankPersonalItemBean>();

    /// <summary>
    /// 初始化个人排行榜信息
    /// </summary>
    public void Initial()
    {
        this.selfRanking = 0;
        this.selfScore = 0;
        this.itemBeans.Clear();
    }
}
