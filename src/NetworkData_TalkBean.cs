/*
 * Holds two limits, talkMaxCount and talkLimitTime, and the list of talk entries; Initial zeroes
 * the limits and clears the list in place.
 */
using UnityEngine;
using System.Collections.Generic;

public class NetworkData_TalkBean
{
    public int talkMaxCount;
    public int talkLimitTime;
    public List<NetworkData_TalkItemBean> itemBeans = new List<NetworkData_TalkItemBean>();

    /// <summary>
    /// 初始化对话信息
    /// </summary>
    public void Initial()
    {
        this.talkMaxCount = 0;
        this.talkLimitTime = 0;
        this.itemBeans.Clear();
    }
}
