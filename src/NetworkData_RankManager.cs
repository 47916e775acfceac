/*
 * Fetches the personal and company leaderboards and keeps each in a static bean that is reset and
 * refilled on every valid reply. Each getter is gated by its own countdown id. At -1 it sends a
 * request and starts a countdown of its delay, whose completion sets the id back to -1. Otherwise
 * it returns the bean as it stands. Both delays are 0 here. Before sending, each getter calls
 * RemoveSendCallback for both ranking routes, not only for its own.
 */
using System;
using UnityEngine;
using Joker.Network;
using Joker.JokerJson;

public class NetworkData_RankManager
{
    /// <summary>
    /// 个人排行榜信息
    /// </summary>
    private static NetworkData_RankPersonalBean rankPersonalBean = new NetworkData_RankPersonalBean();
    /// <summary>
    /// 公司排行榜信息
    /// </summary>
    private static NetworkData_RankCompanyBean rankCompanyBean = new NetworkData_RankCompanyBean();
    /// <summary>
    /// 发送数据
    /// </summary>
    private static JsonObject sendData = new JsonObject();
    /// <summary>
    /// 倒计时器Id
    /// </summary>
    private static int countdownIdByPersonal = -1;
    /// <summary>
    /// 倒计时时间
    /// </summary>
    private static float delayTimeByPersonal = 0;
    /// <summary>
    /// 倒计时器Id
    /// </summary>
    private static int countdownIdByCompany = -1;
    /// <summary>
    /// 倒计时时间
    /// </summary>
    private static float delayTimeByCompany = 0;

    /// <summary>
    /// 获取个人排行榜
    /// </summary>
    /// <param name="playerId"></param>
    /// <param name="callBack"></param>
    public static void GetRankByPersonals(string playerId, Action<NetworkData_RankPersonalBean> callBack)
    {
        // -1 means no countdown is running; the countdown started right after Send sets the id,
        // and its completion callback puts -1 back.
        if (countdownIdByPersonal == -1)
        {
            JokerNetwork.RemoveSendCallback("rank.rankHandler.getYdddRank");
            JokerNetwork.RemoveSendCallback("rank.rankHandler.getInstitutionRank");
            // sendData is shared static state, cleared so only this request's playerId is sent.
            sendData.Clear();
            sendData.Add("playerId", playerId);
            JokerNetwork.Send("rank.rankHandler.getYdddRank", sendData, jsonObject =>
            {
                if (JokerNetwork.CheckDataLegitimacy(jsonObject))
                {
                    DebugManager.LogError("获取排行榜列表成功！数据：" + jsonObject);
                    // The reset happens only on a valid reply; a failed reply leaves the last list
                    // in place, and the callback still receives it.
                    rankPersonalBean.Initial();
                    // A valid reply without a rank key leaves the bean reset: rank 0, score 0 and
                    // no rows.
                    if (jsonObject.ContainsKey("rank"))
                    {
                        var rank = (JsonArray)jsonObject["rank"];
                        // selfRank and selfScore are read only when the reply carries a rank list.
                        rankPersonalBean.selfRanking = Convert.ToInt32(jsonObject["selfRank"]);
                        rankPersonalBean.selfScore = Convert.ToInt32(jsonObject["selfScore"]);
                        for (int i = 0; i < rank.Count; i++)
                        {
                            var item = (JsonObject)rank[i];
                            NetworkData_RankPersonalItemBean networkData_RankPersonalItemBean = new NetworkData_RankPersonalItemBean();
                            // rankIndex is the 1-based position in the reply array; the third
                            // element gets 3. rankId is not set here and stays 0.
                            networkData_RankPersonalItemBean.rankIndex = i + 1;
                            networkData_RankPersonalItemBean.playerNickname = (string)item["nickName"];
                            networkData_RankPersonalItemBean.addressByProvince = (string)item["province"];
                            networkData_RankPersonalItemBean.addressByCity = (string)item["city"];
                            networkData_RankPersonalItemBean.addressByRegion = (string)item["district"];
                            networkData_RankPersonalItemBean.addressByCompany = (string)item["institution"];
                            networkData_RankPersonalItemBean.bestScore = (string)item["score"];
                            rankPersonalBean.itemBeans.Add(networkData_RankPersonalItemBean);
                        }
                    }
                    else
                    {
                        DebugManager.LogError("获取排行榜列表失败！");
                    }
                }
                #region 回调
                if (callBack != null)
                {
                    callBack(rankPersonalBean);
                }
                #endregion
            });
            //启动倒计时器
            countdownIdByPersonal = CountdownManager.Instance.StartCountdown(delayTimeByPersonal, () => { countdownIdByPersonal = -1; });
        }
        else
        {
            #region 回调
            // Within the countdown, or before the first reply, callers get the bean as it stands,
            // which starts with zero values and no rows.
            if (callBack != null)
            {
                callBack(rankPersonalBean);
            }
            #endregion
        }
    }

    /// <summary>
    /// 获取公司排行榜
    /// </summary>
    /// <param name="playerId"></param>
    /// <param name="callBack"></param>
    public static void GetRankByCompanys(string playerId, Action<NetworkData_RankCompanyBean> callBack)
    {
        // Same gate as the personal list, but with its own countdown id and delay, so the two
        // lists refresh independently.
        if (countdownIdByCompany == -1)
        {
            JokerNetwork.RemoveSendCallback("rank.rankHandler.getYdddRank");
            JokerNetwork.RemoveSendCallback("rank.rankHandler.getInstitutionRank");
            // This request builds a fresh JsonObject rather than using the shared sendData.
            JsonObject jsonObject = new JsonObject();
            jsonObject.Add("playerId", playerId);
            JokerNetwork.Send("rank.rankHandler.getInstitutionRank", jsonObject, jsonObjectS =>
            {
                if (JokerNetwork.CheckDataLegitimacy(jsonObjectS))
                {
                    DebugManager.LogError("获取排行榜列表成功！数据：" + jsonObjectS);
                    // LoadingManager.Instance.Close is reached only on this valid-reply path,
                    // before the bean is rebuilt.
                    LoadingManager.Instance.Close();
                    rankCompanyBean.Initial();
                    if (jsonObjectS.ContainsKey("rank"))
                    {
                        var rank = (JsonArray)jsonObjectS["rank"];
                        // institutionRank and institutionCount fill the company's own rank and
                        // count, and only when a rank list came back.
                        rankCompanyBean.companyRanking = Convert.ToInt32(jsonObjectS["institutionRank"]);
                        rankCompanyBean.playerCount = Convert.ToInt32(jsonObjectS["institutionCount"]);
                        for (int i = 0; i < rank.Count; i++)
                        {
                            var item = (JsonObject)rank[i];
                            NetworkData_RankCompanyItemBean networkData_RankCompanyItemBean = new NetworkData_RankCompanyItemBean();
                            // Rows are numbered 1, 2, 3 in reply order, as in the personal list.
                            networkData_RankCompanyItemBean.rankIndex = i + 1;
                            networkData_RankCompanyItemBean.addressByProvince = (string)item["province"];
                            networkData_RankCompanyItemBean.addressByCity = (string)item["city"];
                            networkData_RankCompanyItemBean.addressByRegion = (string)item["district"];
                            networkData_RankCompanyItemBean.addressByCompany = (string)item["institution"];
                            networkData_RankCompanyItemBean.playerCount = (string)item["count"];
                            rankCompanyBean.itemBeans.Add(networkData_RankCompanyItemBean);
                        }
                    }
                    else
                    {
                        DebugManager.LogError("获取排行榜列表 失败！");
                    }
                }
                #region 回调
                // Runs for valid and failed replies alike; after a failure the bean still holds
                // the previous list.
                if (callBack != null)
                {
                    callBack(rankCompanyBean);
                }
                #endregion
            });
            //启动倒计时器
            countdownIdByCompany = CountdownManager.Instance.StartCountdown(delayTimeByCompany, () => { countdownIdByCompany = -1; });
        }
        else
        {
            #region 回调
            if (callBack != null)
            {
                callBack(rankCompanyBean);
            }
            #endregion
        }
    }

}
