using System;
using UnityEngine;
using Joker.Network;
using Joker.JokerJson;

/// <summary>
/// Fetches another player's battle profile. It keeps one shared bean and repeats the last result
/// while the same player id is asked for again.
/// </summary>
public class NetworkData_PlayerInfoManager
{
    /// <summary>
    /// 上一个玩家Id
    /// </summary>
    private static string lastPlayerId;
    /// <summary>
    /// 玩家信息
    /// </summary>
    private static NetworkData_PlayerInfoBean playerInfoBean = new NetworkData_PlayerInfoBean();
    /// <summary>
    /// 发送数据
    /// </summary>
    private static JsonObject sendData = new JsonObject();

    /// <summary>
    /// 获取玩家信息
    /// </summary>
    /// <param name="playerId">查询的玩家Id</param>
    /// <param name="selfPlayerId">查询者的Id</param>
    /// <param name="callBack">回调</param>
    public static void GetPlayerInfo(string playerId, string selfPlayerId, Action<NetworkData_PlayerInfoBean> callBack)
    {
        // Only a different player id triggers a request. Asking again for the id of the last valid
        // reply returns the cached bean. A null playerId throws here.
        if (!playerId.Equals(lastPlayerId))
        {
            sendData.Clear();
            sendData.Add("playerId", playerId);
            sendData.Add("selfId", selfPlayerId);
            JokerNetwork.Send("logic.playerHandler.getPlayerFightInfo", sendData, jsonObject =>
            {
                if (JokerNetwork.CheckDataLegitimacy(jsonObject))
                {
                    DebugManager.LogError("获取玩家信息：" + jsonObject);
                    // The shared bean is reset for every reply, so a failure hands on an empty page
                    // rather than the previous player's.
                    playerInfoBean.Initial();
                    // The id is recorded only with a valid reply, so a failed fetch is asked again.
                    lastPlayerId = playerId;
                    var data = (JsonObject)jsonObject["info"];
                    playerInfoBean.playerId = playerId;
                    playerInfoBean.playerNickname = (string)data["nickName"];
                    playerInfoBean.battleFailureCount = Convert.ToInt32(data["pvpLose"]);
                    playerInfoBean.battleTiedCount = Convert.ToInt32(data["pvpDraw"]);
                    playerInfoBean.battleVictoryCount = Convert.ToInt32(data["pvpWin"]);
                    var pvpHuaTiNew = (JsonArray)data["pvpHuatiNew"];
                    for (int i = 0; i < pvpHuaTiNew.Count; i++)
                    {
                        var dataItem = (JsonObject)pvpHuaTiNew[i];
                        // Topic names are resolved through the question-type cache, which is keyed
                        // by the local player's id, not the queried one. If that cache still needs
                        // a server round trip, the callback below waits for it.
                        NetworkData_QuestionTypeManager.GetQuestionType(PlayerInfoManager.GetSelfPlayerInfo().GetPlayerId(), (string)dataItem["id"],
                         (questionTypeBean) =>
                         {
                             if (questionTypeBean == null)
                             {
                                 // Topic ids that are not in the type list are skipped.
                                 return;
                             }
                             int level = Convert.ToInt32(dataItem["level"]);
                             // Dictionary.Add throws if two entries resolve to the same type name.
                             playerInfoBean.latelyBattleQuestionTypes.Add(questionTypeBean.typeName, level);
                         });
                    }
                    var huati = (JsonArray)data["huati"];
                    for (int i = 0; i < huati.Count; i++)
                    {
                        var dataItem = (JsonObject)huati[i];
                        NetworkData_QuestionTypeManager.GetQuestionType(PlayerInfoManager.GetSelfPlayerInfo().GetPlayerId(), (string)dataItem["id"],
                         (questionTypeBean) =>
                         {
                             if (questionTypeBean == null)
                             {
                                 return;
                             }
                             int level = Convert.ToInt32(dataItem["level"]);
                             playerInfoBean.bestSkilfulQuestionTypes.Add(questionTypeBean.typeName, level);
                         });
                    }
                    playerInfoBean.answerTotalTime = Convert.ToInt32(data["pvpAnswerSecond"]);
                    playerInfoBean.totalScore = Convert.ToInt32(data["pvpScore"]);
                    playerInfoBean.totalQuestion = Convert.ToInt32(data["pvpTotalQuestion"]);
                    playerInfoBean.endlessBestScore = Convert.ToInt32(data["ydddBestScore"]);
                    // The server sends friendship as an integer, and only 1 means friend.
                    playerInfoBean.isFriend = Convert.ToInt32(data["isFriend"]) == 1;
                }
                else
                {
                    playerInfoBean.Initial();
                    DebugManager.LogError("获取玩家信息失败！");
                }
                #region 回调
                // Runs after the type lookups above, whose entries are then all in the bean.
                NetworkData_QuestionTypeManager.GetQuestionTypes(PlayerInfoManager.GetSelfPlayerInfo().GetPlayerId(), (questionTypes) =>
                {
                    if (callBack != null)
                    {
                        callBack(playerInfoBean);
                    }
                });
                #endregion
            });
        }
        else
        {
            #region 回调
            if (callBack != null)
            {
                callBack(playerInfoBean);
            }
            #endregion
        }
    }
}
