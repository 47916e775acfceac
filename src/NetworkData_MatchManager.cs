/*
 * Lists matches, watches for players joining a match, and enters a match as a viewer or as a
 * player. GetMatchs follows the same countdown-gated cache as the other managers, but with a
 * window of 0. Watch and Join first register a one-shot onMatchBegin listener and then send their
 * request. A request reply that is non-200 or fails its check removes the listener and calls back
 * with a code and null. A 200 reply calls nothing and leaves the result to the onMatchBegin push.
 * sendData is shared by GetMatchs, Watch and Join, and each clears it first.
 */
using System;
using Joker;
using Joker.JokerJson;
using Joker.Network;

public class NetworkData_MatchManager
{
    /// <summary>
    /// Shared cache passed to every GetMatchs callback and refilled in place.
    /// </summary>
    private static NetworkData_MatchBean matchBean = new NetworkData_MatchBean();

    private static JsonObject sendData = new JsonObject();

    private static int countdownId = -1;

    /// <summary>
    /// A window of 0 means calls are served from cache only until CountdownManager completes this
    /// countdown and resets countdownId.
    /// </summary>
    private static float delayTime = 0;

    /// <summary>
    /// 获取比赛
    /// </summary>
    /// <param name="callBack"></param>
    public static void GetMatchs(string playerId, System.Action<NetworkData_MatchBean> callBack)
    {
        if (countdownId == -1)
        {
            JokerNetwork.RemoveSendCallback("logic.matchHandler.getCompetitionList");
            sendData.Clear();
            sendData.Add("playerId", playerId);
            JokerNetwork.Send("logic.matchHandler.getCompetitionList", sendData, (jsonObject) =>
            {
                if (JokerNetwork.CheckDataLegitimacy(jsonObject))
                {
                    DebugManager.LogError("获取比赛列表成功！数据：" + jsonObject.ToString());
                    matchBean.Initial();
                    JsonArray jsonArray = (JsonArray)jsonObject["matchList"];
                    for (int i = 0; i < jsonArray.Count; i++)
                    {
                        NetworkData_MatchItemBean itemBean = new NetworkData_MatchItemBean();

                        JsonObject itemJsonObject = (JsonObject)jsonArray[i];

                        itemBean.matchId = (string)itemJsonObject["matchId"];
                        itemBean.roomName = (string)itemJsonObject["roomName"];

                        // Each match carries its own array of nickname strings, which are copied
                        // one by one into the new item.
                        JsonArray playerJsonArray = (JsonArray)itemJsonObject["playerNickName"];
                        itemBean.playerNicknames.Clear();
                        for (int j = 0; j < playerJsonArray.Count; j++)
                        {
                            itemBean.playerNicknames.Add((string)playerJsonArray[j]);
                        }

                        matchBean.itemBeans.Add(itemBean);
                    }
                }
                else
                {
                    DebugManager.LogError("获取比赛列表失败！");
                }

                // This is called on success and on failure; after a failure, matchBean still holds
                // the previous list.
                if (callBack != null)
                {
                    callBack.Invoke(matchBean);
                }
            });

            countdownId = CountdownManager.Instance.StartCountdown(delayTime, () =>
            {
                countdownId = -1;
            });
        }
        else
        {
            if (callBack != null)
            {
                callBack.Invoke(matchBean);
            }
        }
    }

    /// <summary>
    /// 接收玩家加入
    /// </summary>
    /// <param name="matchId"></param>
    /// <param name="playerId"></param>
    /// <param name="callBack">玩家昵称列表</param>
    public static void ReceivePlayerJoin(string matchId, string playerId, System.Action<string> callBack)
    {
        // Removing first keeps a single onSyncInfo handler however often this is called.
        RemovePlayerJoin();
        JokerNetwork.Receive("onSyncInfo", (jsonObject) =>
         {
             if (JokerNetwork.CheckDataLegitimacy(jsonObject))
             {
                 DebugManager.Log("接收比赛玩家加入成功！数据：" + jsonObject.ToString());
                 if (callBack != null)
                 {
                     // Only the joining player's nickname is passed on; a failed check logs and
                     // skips the callback.
                     callBack.Invoke((string)jsonObject["playerNickName"]);
                 }
             }
             else
             {
                 DebugManager.LogError("接收玩家对话失败！");
             }
         });
    }

    /// <summary>
    /// 移除玩家加入
    /// </summary>
    public static void RemovePlayerJoin()
    {
        JokerNetwork.RemoveReceive("onSyncInfo");
    }

    /// <summary>
    /// 观看
    /// </summary>
    /// <param name="matchId"></param>
    /// <param name="playerId"></param>
    /// <param name="callBack"></param>
    public static void Watch(string matchId, string playerId, System.Action<int, JsonObject> callBack)
    {
        // Watch and Join both use onMatchBegin, so whichever runs later replaces the other's
        // listener.
        JokerNetwork.RemoveReceive("onMatchBegin");
        // The listener is registered before sending so that a match-begin push following the
        // request reply has a handler.
        JokerNetwork.Receive("onMatchBegin", (matchResultData) =>
        {
            DebugManager.Log("匹配结果：" + matchResultData.ToString());
            // The listener removes itself on first delivery, so one registration yields one
            // callback.
            JokerNetwork.RemoveReceive("onMatchBegin");
            // A push without a code key is reported as 200; a push carrying code 403 reports 403.
            int code = 200;
            if (matchResultData.ContainsKey("code"))
            {
                code = Convert.ToInt32(matchResultData["code"]);
            }
            if (callBack != null)
            {
                callBack.Invoke(code, matchResultData);
            }
        });

        sendData.Clear();
        sendData.Add("matchId", matchId);
        sendData.Add("playerId", playerId);
        JokerNetwork.Send("logic.matchHandler.observeCompetitionJoin", sendData, (watchData) =>
        {
            if (JokerNetwork.CheckDataLegitimacy(watchData))
            {
                DebugManager.Log(watchData.ToString());
                int code = Convert.ToInt32(watchData["code"]);
                // A 200 reply does nothing here; the caller hears back only when onMatchBegin
                // arrives, so the listener stays registered.
                if (code != 200)
                {
                    // The listener is removed so that a later onMatchBegin cannot invoke the
                    // callback a second time after this failure report.
                    JokerNetwork.RemoveReceive("onMatchBegin");
                    if (callBack != null)
                    {
                        callBack.Invoke(code, null);
                    }
                }
            }
            else
            {
                JokerNetwork.RemoveReceive("onMatchBegin");
                if (callBack != null)
                {
                    // Data is null on both failure paths, so callers must check it before reading
                    // match data.
                    callBack.Invoke(500, null);
                }
            }
        });
    }

    /// <summary>
    /// 加入
    /// </summary>
    /// <param name="matchId"></param>
    /// <param name="playerId"></param>
    /// <param name="playerRole"></param>
    /// <param name="playerClothe"></param>
    /// <param name="callBack"></param>
    public static void Join(string matchId, string playerId, string playerRole, string playerClothe, System.Action<int, JsonObject> callBack)
    {
        JokerNetwork.RemoveReceive("onMatchBegin");
        JokerNetwork.Receive("onMatchBegin", (matchResultData) =>
        {
            DebugManager.Log("匹配结果：" + matchResultData.ToString());
            JokerNetwork.RemoveReceive("onMatchBegin");
            int code = 200;
            if (matchResultData.ContainsKey("code"))
            {
                code = Convert.ToInt32(matchResultData["code"]);
            }
            if (callBack != null)
            {
                callBack.Invoke(code, matchResultData);
            }
        });

        sendData.Clear();
        sendData.Add("matchId", matchId);
        sendData.Add("playerId", playerId);
        // Same keys as the clothe requests: the role goes as spine and the outfit as clothe.
        sendData.Add("spine", playerRole);
        sendData.Add("clothe", playerClothe);
        // Handling is identical to Watch, differing only in the route and the two extra keys.
        JokerNetwork.Send("logic.matchHandler.playerCompetitionJoin", sendData, (watchData) =>
        {
            if (JokerNetwork.CheckDataLegitimacy(watchData))
            {
                DebugManager.Log(watchData.ToString());
                int code = Convert.ToInt32(watchData["code"]);
                if (code != 200)
                {
                    JokerNetwork.RemoveReceive("onMatchBegin");
                    if (callBack != null)
                    {
                        callBack.Invoke(code, null);
                    }
                }
            }
            else
            {
                JokerNetwork.RemoveReceive("onMatchBegin");
                if (callBack != null)
                {
                    callBack.Invoke(500, null);
                }
            }
        });
    }
}
