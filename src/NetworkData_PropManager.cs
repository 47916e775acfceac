/*
 * Supplies the player's item list and sends item purchases. GetProps builds the shared bean from
 * the local item table once. It then asks the server for held counts and overwrites the count of
 * each local entry whose id appears in the reply; ids that exist only on the server are ignored.
 * While the countdown id is not -1, the cached bean is returned at once. Buy posts an item id and
 * a count and reports the reply's code, or 500.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Joker.Network;
using Joker.JokerJson;

/// <summary>
/// Item holdings. Local data is shown first, then server counts are merged in, and the server is
/// asked again at most once every delayTime seconds.
/// </summary>
public class NetworkData_PropManager
{
    /// <summary>
    /// 道具数据
    /// </summary>
    private static NetworkData_PropBean propBean = new NetworkData_PropBean();
    /// <summary>
    /// 发送数据
    /// </summary>
    private static JsonObject sendData = new JsonObject();
    /// <summary>
    /// 倒计时器Id
    /// </summary>
    private static int countdownId = -1;
    /// <summary>
    /// 倒计时时间
    /// </summary>
    private static float delayTime = 3 * 60;

    /// <summary>
    /// 获取道具
    /// </summary>
    /// <param name="callBack"></param>
    public static void GetProps(string playerId, Action<NetworkData_PropBean> callBack)
    {
        // -1 means no countdown is running, so a server refresh is allowed. The countdown is
        // started right after Send, whatever the reply, and its completion callback puts -1 back.
        if (countdownId == -1)
        {
            //先使用本地数据显示
            if (propBean.itemBeans.Count == 0)
            {
                // Local entries are loaded only while the list is empty, so later refreshes update
                // counts in place instead of adding the entries twice.
                propBean.Initial();
                List<LocalData_PropBean> localData_PropBeans = LocalData_PropManager.GetProps();
                foreach (var item in localData_PropBeans)
                {
                    propBean.itemBeans.Add(LocalToNetwork(item));
                }
            }
            //再获取服务器数据
            JsonObject jsonObject = new JsonObject();
            jsonObject.Add("playerId", playerId);
            // The callback receives the bean even when the reply fails the check; the counts then
            // stay as they were, local or from the previous merge.
            JokerNetwork.Send("logic.playerHandler.getItem", jsonObject, (jsonObjectS) =>
            {
                DebugManager.Log("道具数据：" + jsonObjectS);
                if (JokerNetwork.CheckDataLegitimacy(jsonObjectS))
                {
                    var props = (JsonObject)jsonObjectS["props"];
                    for (int i = 0; i < propBean.itemBeans.Count; i++)
                    {
                        // Example: local entries A and B with reply props {A: 5} set A's count to
                        // 5 and leave B's count unchanged.
                        if (props.ContainsKey(propBean.itemBeans[i].propId))
                        {
                            propBean.itemBeans[i].propCount = Convert.ToInt32(props[propBean.itemBeans[i].propId]);
                        }
                    }
                }
                #region 回调
                if (callBack != null)
                {
                    callBack(propBean);
                }
                #endregion
            });
            //启动倒计时器
            countdownId = CountdownManager.Instance.StartCountdown(delayTime, () => { countdownId = -1; });
        }
        else
        {
            #region 回调
            // While the countdown runs, callers get the bean as it stands, which may still hold
            // only local counts if the reply has not arrived yet.
            if (callBack != null)
            {
                callBack(propBean);
            }
            #endregion
        }
    }

    /// <summary>
    /// 本地数据转为网络数据
    /// </summary>
    /// <param name="propBean"></param>
    /// <returns></returns>
    public static NetworkData_PropItemBean LocalToNetwork(LocalData_PropBean propBean)
    {
        // Copies each field one to one, so the entry starts with the local count until a server
        // reply replaces it.
        NetworkData_PropItemBean networkData_PropItemBean = new NetworkData_PropItemBean()
        {
            propId = propBean.propId,
            propName = propBean.propName,
            propBrief = propBean.propBrief,
            propValue = propBean.propValue,
            propPrice = propBean.propPrice,
            propType = propBean.propType,
            propCount = propBean.propCount
        };
        return networkData_PropItemBean;
    }

    /// <summary>
    /// 购买道具
    /// </summary>
    /// <param name="playerId"></param>
    /// <param name="propId"></param>
    /// <param name="propCount"></param>
    /// <param name="callBack"></param>
    public static void Buy(string playerId, string propId, int propCount, Action<int> callBack)
    {
        // sendData is a shared static object, cleared before each purchase so only these three
        // keys are sent.
        sendData.Clear();
        sendData.Add("playerId", playerId);
        sendData.Add("itemId", propId);
        sendData.Add("count", propCount);
        JokerNetwork.Send("logic.playerHandler.buyItem", sendData, jsonObject =>
        {
            if (JokerNetwork.CheckDataLegitimacy(jsonObject))
            {
                #region 回调
                if (callBack != null)
                {
                    // On a valid reply the callback gets the reply's own code field; on an invalid
                    // one it gets 500.
                    callBack(Convert.ToInt32(jsonObject["code"]));
                }
                #endregion
            }
            else
            {
                #region 回调
                if (callBack != null)
                {
                    callBack(500);
                }
                #endregion
            }
        },1);
    }
}
