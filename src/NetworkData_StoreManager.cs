/*
 * Fetches and caches three store catalogues: diamond offers as a list, plus a single coin offer
 * and a single physical offer. It also sends the matching purchase requests. Each getter asks the
 * server only while its cache is empty or null, and otherwise hands back the cached value. A
 * failed reply leaves the cache as it was, so the next call asks again. Each buy call posts the
 * player id and the item id and reports the reply's code, or 500 when the reply fails the check.
 * Every request passes requestCount, which holds 1, as the last argument of Send.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using Joker.Network;
using Joker.JokerJson;

public class NetworkData_StoreManager
{
    /// <summary>
    /// 钻石商店物品信息的集合
    /// </summary>
    private static List<NetworkData_StoreItemBean> diamondItems = new List<NetworkData_StoreItemBean>();
    /// <summary>
    /// 金币商店物品信息
    /// </summary>
    private static NetworkData_StoreItemBean coinItem;
    /// <summary>
    /// 体力商店物品信息
    /// </summary>
    private static NetworkData_StoreItemBean physicalItem;
    /// <summary>
    /// 请求次数
    /// </summary>
    private static int requestCount = 1;

    /// <summary>
    /// 获取钻石商店物品信息集合
    /// </summary>
    /// <param name="callBack"></param>
    public static void GetDiamondItems(string playerId, Action<List<NetworkData_StoreItemBean>> callBack)
    {
        // An empty list counts as not yet fetched, so a valid reply with an empty diamond array
        // leads to a new request on the next call.
        if (diamondItems.Count <= 0)
        {
            JsonObject jsonObject = new JsonObject();
            jsonObject.Add("playerId", playerId);
            JokerNetwork.Send("getDiamondStore", jsonObject, jsonObjectS =>
            {
                DebugManager.Log("获取钻石商店物品：" + jsonObjectS);
                // A failed reply skips the rebuild, and the callback below gets the list
                // unchanged, which is still empty on this path.
                if (JokerNetwork.CheckDataLegitimacy(jsonObjectS))
                {
                    JsonArray jsonArray_Ds = (JsonArray)jsonObjectS["diamond"];
                    // Each reply holds every offer, so it replaces what an earlier reply cached.
                    diamondItems.Clear();
                    for (int i = 0; i < jsonArray_Ds.Count; i++)
                    {
                        var jsonObject_D = (JsonObject)jsonArray_Ds[i];
                        // Each offer is built from six keyed fields in constructor order: id,
                        // icon, name, count, price and multiple.
                        NetworkData_StoreItemBean networkData_StoreItemBean = new NetworkData_StoreItemBean(
                            JokerJsonAnalytical.GetString(jsonObject_D, "diamondStoreItemId"),
                            JokerJsonAnalytical.GetString(jsonObject_D, "diamondStoreItemIcon"),
                            JokerJsonAnalytical.GetString(jsonObject_D, "diamondStoreItemName"),
                            JokerJsonAnalytical.GetInt(jsonObject_D, "diamondStoreItemCount"),
                            JokerJsonAnalytical.GetFloat(jsonObject_D, "diamondStoreItemPrice"),
                            JokerJsonAnalytical.GetInt(jsonObject_D, "diamondStoreItemMultiple")
                            );
                        diamondItems.Add(networkData_StoreItemBean);
                    }
                }
                #region 回调
                // The callback runs after a valid or failed reply alike.
                if (callBack != null)
                {
                    callBack(diamondItems);
                }
                #endregion
            }, requestCount);
        }
        else
        {
            #region 回调
            if (callBack != null)
            {
                callBack(diamondItems);
            }
            #endregion
        }
    }
    /// <summary>
    /// 通过商店物品Id购买钻石
    /// </summary>
    /// <param name="itemId"></param>
    /// <param name="callBack"></param>
    public static void BuyDiamond(string playerId, string itemId, Action<int> callBack)
    {
        JsonObject jsonObject = new JsonObject();
        jsonObject.Add("playerId", playerId);
        // The chosen offer is identified by its diamondStoreItemId.
        jsonObject.Add("diamondStoreItemId", itemId);
        JokerNetwork.Send("buyDiamond", jsonObject, jsonObjectS =>
        {
            DebugManager.Log("购买钻石商店物品：" + jsonObjectS);
            if (JokerNetwork.CheckDataLegitimacy(jsonObjectS))
            {
                #region 回调
                if (callBack != null)
                {
                    // A valid reply hands on its code field; a failed one hands on 500.
                    callBack(JokerJsonAnalytical.GetInt(jsonObjectS, "code"));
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
        }, requestCount);
    }

    /// <summary>
    /// 获取金币商店物品信息
    /// </summary>
    /// <param name="callBack"></param>
    public static void GetCoinItem(string playerId, Action<NetworkData_StoreItemBean> callBack)
    {
        // null means no coin offer yet; once a valid reply sets it, later calls never request
        // again.
        if (coinItem == null)
        {
            JsonObject jsonObjects = new JsonObject();
            jsonObjects.Add("playerId", playerId);
            JokerNetwork.Send("getCoinStore", jsonObjects, jsonObjectS =>
            {
                DebugManager.Log("获取金币商店物品：" + jsonObjectS);
                if (JokerNetwork.CheckDataLegitimacy(jsonObjectS))
                {
                    // The coin reply holds a single object under coin, which is read with the same
                    // diamondStoreItem key names as the diamond offers.
                    var jsonObject_C = (JsonObject)jsonObjectS["coin"];
                    coinItem = new NetworkData_StoreItemBean(
                            JokerJsonAnalytical.GetString(jsonObject_C, "diamondStoreItemId"),
                            JokerJsonAnalytical.GetString(jsonObject_C, "diamondStoreItemIcon"),
                            JokerJsonAnalytical.GetString(jsonObject_C, "diamondStoreItemName"),
                            JokerJsonAnalytical.GetInt(jsonObject_C, "diamondStoreItemCount"),
                            JokerJsonAnalytical.GetFloat(jsonObject_C, "diamondStoreItemPrice"),
                            JokerJsonAnalytical.GetInt(jsonObject_C, "diamondStoreItemMultiple")
                            );
                    #region 回调
                    if (callBack != null)
                    {
                        callBack(coinItem);
                    }
                    #endregion
                }
                else
                {
                    #region 回调
                    if (callBack != null)
                    {
                        // On a failed first fetch the callback gets coinItem still null, so
                        // callers must handle null.
                        callBack(coinItem);
                    }
                    #endregion
                }
            }, requestCount);
        }
        else
        {
            #region 回调
            if (callBack != null)
            {
                callBack(coinItem);
            }
            #endregion
        }
    }
    /// <summary>
    /// 通过商店物品Id购买金币
    /// </summary>
    /// <param name="itemId"></param>
    /// <param name="callBack"></param>
    public static void BuyCoin(string playerId, string itemId, Action<int> callBack)
    {
        JsonObject jsonObjects = new JsonObject();
        jsonObjects.Add("playerId", playerId);
        // The coin purchase also sends its item id under the diamondStoreItemId key.
        jsonObjects.Add("diamondStoreItemId", itemId);
        JokerNetwork.Send("buyCoin", jsonObjects, jsonObjectS =>
        {
            DebugManager.Log("购买金币商店物品：" + jsonObjectS);
            if (JokerNetwork.CheckDataLegitimacy(jsonObjectS))
            {
                #region 回调
                if (callBack != null)
                {
                    callBack(JokerJsonAnalytical.GetInt(jsonObjectS, "code"));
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
        }, requestCount);
    }

    /// <summary>
    /// 获取体力商店物品信息
    /// </summary>
    /// <param name="callBack"></param>
    public static void GetPhysicalItem(string playerId, Action<NetworkData_StoreItemBean> callBack)
    {
        // Same null-gated cache as the coin offer, against the physical route.
        if (physicalItem == null)
        {
            JsonObject jsonObjects = new JsonObject();
            jsonObjects.Add("playerId", playerId);
            JokerNetwork.Send("getPhysicalStore", jsonObjects, jsonObjectS =>
            {
                DebugManager.Log("获取体力商店物品：" + jsonObjectS);
                if (JokerNetwork.CheckDataLegitimacy(jsonObjectS))
                {
                    // The offer is read from the physical object with the same diamondStoreItem
                    // keys.
                    var jsonObject_P = (JsonObject)jsonObjectS["physical"];
                    physicalItem = new NetworkData_StoreItemBean(
                            JokerJsonAnalytical.GetString(jsonObject_P, "diamondStoreItemId"),
                            JokerJsonAnalytical.GetString(jsonObject_P, "diamondStoreItemIcon"),
                            JokerJsonAnalytical.GetString(jsonObject_P, "diamondStoreItemName"),
                            JokerJsonAnalytical.GetInt(jsonObject_P, "diamondStoreItemCount"),
                            JokerJsonAnalytical.GetFloat(jsonObject_P, "diamondStoreItemPrice"),
                            JokerJsonAnalytical.GetInt(jsonObject_P, "diamondStoreItemMultiple")
                            );
                    #region 回调
                    if (callBack != null)
                    {
                        callBack(physicalItem);
                    }
                    #endregion
                }
                else
                {
                    #region 回调
                    if (callBack != null)
                    {
                        // A failed first fetch passes null to the callback.
                        callBack(physicalItem);
                    }
                    #endregion
                }
            }, requestCount);
        }
        else
        {
            #region 回调
            if (callBack != null)
            {
                callBack(physicalItem);
            }
            #endregion
        }
    }
    /// <summary>
    /// 通过商店物品Id购买体力
    /// </summary>
    /// <param name="itemId"></param>
    /// <param name="callBack"></param>
    public static void BuyPhysical(string playerId, string itemId, Action<int> callBack)
    {
        JsonObject jsonObjects = new JsonObject();
        jsonObjects.Add("playerId", playerId);
        // Same request shape as the other purchases: the player id plus the offer id under
        // diamondStoreItemId.
        jsonObjects.Add("diamondStoreItemId", itemId);
        JokerNetwork.Send("buyPhysical", jsonObjects, jsonObjectS =>
        {
            DebugManager.Log("购买体力商店物品：" + jsonObjectS);
            if (JokerNetwork.CheckDataLegitimacy(jsonObjectS))
            {
                #region 回调
                if (callBack != null)
                {
                    // Gives the code field on success and 500 on a failed reply, the same as
                    // BuyDiamond and BuyCoin.
                    callBack(JokerJsonAnalytical.GetInt(jsonObjectS, "code"));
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
        }, requestCount);
    }
}
