/*
 * Wraps the list of item entries; Initial empties it in place so the same instance can be
 * refilled.
 */
using UnityEngine;
using System.Collections.Generic;

public class NetworkData_PropBean
{
    public List<NetworkData_PropItemBean> itemBeans = new List<NetworkData_PropItemBean>();

    /// <summary>
    /// 初始化道具信息
    /// </summary>
    public void Initial()
    {
        this.itemBeans.Clear();
    }
}
