/*
 * Fetches three kinds of mail for a player, each kept in its own shared bean and throttled by its
 * own countdown, and sends per-mail requests. Each getter sends only when its countdown id is -1
 * and starts a countdown right after sending; otherwise it hands back the cached bean at once. A
 * legitimate reply clears and refills the bean before the callback runs. On a failed reply, the
 * new-challenge and history getters cancel their countdown so the next call asks again, while the
 * regular getter keeps its countdown. GetBattleResult and Receive use a local payload and return
 * the raw reply or a code.
 */
using System;
using Joker;
using Joker.JokerJson;
using Joker.Network;

public class NetworkData_MailManager
{
    /// <summary>
    /// All three beans are shared with every caller and are rewritten in place by later successful
    /// fetches.
    /// </summary>
    private static NetworkData_MailNormalBean normalBean = new NetworkData_MailNormalBean();
    private static NetworkData_MailNewChallengeBean newChallengeBean = new NetworkData_MailNewChallengeBean();
    private static NetworkData_MailChallengeHistoryBean challengeHistoryBean = new NetworkData_MailChallengeHistoryBean();

    /// <summary>
    /// Shared by all three getters, each of which clears it and adds playerId before sending.
    /// </summary>
    private static JsonObject sendData = new JsonObject();

    /// <summary>
    /// Each countdown id is -1 while its mail kind may be requested; otherwise it holds the id from
    /// StartCountdown and is reset to -1 when that countdown completes.
    /// </summary>
    private static int countdownIdByNormal = -1;

    /// <summary>
    /// Regular mail is refetched at most once per window of 180 as passed to StartCountdown; a call
    /// inside that window gets the cached list.
    /// </summary>
    private static float delayTimeByNormal = 180;

    private static int countdownIdByNewChallenge = -1;

    /// <summary>
    /// New challenges use a window of 1, so they are refetched far more often than the other two
    /// kinds, which use 180.
    /// </summary>
    private static float delayTimeByNewChallenge = 1;

    private static int countdownIdByChallengeHistory = -1;

    private static float delayTimeByChallengeHistory = 180;

    /// <summary>
    /// 获取邮件 - 常规
    /// </summary>
    /// <param name="playerId"></param>
    /// <param name="callBack"></param>
    public static void GetMailByNormal(string playerId, System.Action<NetworkData_MailNormalBean> callBack)
    {
        if (countdownIdByNormal == -1)
        {
            // This runs before Send, so only callbacks from earlier requests on this route can be
            // affected, not the one registered below.
            JokerNetwork.RemoveSendCallback("logic.playerHandler.getMails");
            sendData.Clear();
            sendData.Add("playerId", playerId);
            // The reply handler, not the caller, fills normalBean, so the callback runs when the
            // reply arrives, or immediately from the cached branch below.
            JokerNetwork.Send("logic.playerHandler.getMails", sendData, (jsonObject) =>
            {
                if (JokerNetwork.CheckDataLegitimacy(jsonObject))
                {
                    DebugManager.LogError("获取邮件列表成功！数据：" + jsonObject.ToString());
                    normalBean.Initial();
                    if (jsonObject.ContainsKey("mails"))
                    {
                        // An element that is not a JSON object makes the cast throw, which ends
                        // the loop before the callback runs.
                        JsonArray mailInfoJsonArray = (JsonArray)jsonObject["mails"];

                        for (int i = 0; i < mailInfoJsonArray.Count; i++)
                        {
                            NetworkData_MailNormalItemBean itemBean = new NetworkData_MailNormalItemBean();

                            JsonObject mailInfoJsonObject = (JsonObject)mailInfoJsonArray[i];

                            itemBean.mailId = Convert.ToInt32(mailInfoJsonObject["mailId"]);
                            itemBean.mailPhoto = (string)mailInfoJsonObject["photo"];
                            itemBean.mailTitle = (string)mailInfoJsonObject["title"];
                            itemBean.mailContext = (string)mailInfoJsonObject["context"];

                            // The item is new, so mailRewards starts empty and gains one entry per
                            // reward key; for example, {coin: 100} gives mailRewards["coin"] ==
                            // 100.
                            JsonObject mailRewardInfoJsonObject = (JsonObject)mailInfoJsonObject["rewards"];
                            foreach (string key in mailRewardInfoJsonObject.Keys)
                            {
                                string mailRewardKey = key;
                                int mailRewardValue = Convert.ToInt32(mailRewardInfoJsonObject[key]);

                                itemBean.mailRewards.Add(mailRewardKey, mailRewardValue);
                            }

                            itemBean.mailSender = (string)mailInfoJsonObject["sender"];
                            // The reply's isRecive value of 1 means received; any other number
                            // gives false.
                            itemBean.isReceive = Convert.ToInt32(mailInfoJsonObject["isRecive"]) == 1 ? true : false;
                            itemBean.mailTime = (string)mailInfoJsonObject["time"];

                            // Regular mail counts as read exactly when its reward has been
                            // received; the other two kinds always start unread.
                            itemBean.isRead = itemBean.isReceive;

                            normalBean.itemBeans.Add(itemBean);
                        }
                    }
                }
                else
                {
                    // On failure, normalBean is left as it is and the countdown keeps running, so
                    // calls inside the window still get the old list.
                    DebugManager.LogError("获取邮件列表失败！");
                }

                if (callBack != null)
                {
                    callBack.Invoke(normalBean);
                }
            });

            // The countdown starts at send time, so the window includes the wait for the reply.
            countdownIdByNormal = CountdownManager.Instance.StartCountdown(delayTimeByNormal, () =>
            {
                countdownIdByNormal = -1;
            });
        }
        else
        {
            if (callBack != null)
            {
                // On the cached path, the same normalBean is returned without contacting the
                // server.
                callBack.Invoke(normalBean);
            }
        }
    }

    /// <summary>
    /// 获取邮件 - 新挑战
    /// </summary>
    /// <param name="playerId"></param>
    /// <param name="callBack"></param>
    public static void GetMailByNewChallenge(string playerId, System.Action<NetworkData_MailNewChallengeBean> callBack)
    {
        if (countdownIdByNewChallenge == -1)
        {
            JokerNetwork.RemoveSendCallback("logic.playerHandler.getMailsChallengeOffline");
            sendData.Clear();
            sendData.Add("playerId", playerId);
            JokerNetwork.Send("logic.playerHandler.getMailsChallengeOffline", sendData, (jsonObject) =>
            {
                if (JokerNetwork.CheckDataLegitimacy(jsonObject))
                {
                    DebugManager.LogError("获取邮件列表成功！数据：" + jsonObject.ToString());
                    // The list is cleared only after a legitimate reply, so an error never empties
                    // the cached challenges.
                    newChallengeBean.Initial();
                    if (jsonObject.ContainsKey("mails"))
                    {
                        JsonArray mailInfoJsonArray = (JsonArray)jsonObject["mails"];

                        for (int i = 0; i < mailInfoJsonArray.Count; i++)
                        {
                            JsonObject mailInfoJsonObject = (JsonObject)mailInfoJsonArray[i];

                            NetworkData_MailNewChallengeItemBean itemBean = new NetworkData_MailNewChallengeItemBean();

                            itemBean.mailId = Convert.ToInt32(mailInfoJsonObject["mailId"]);
                            itemBean.mailPhoto = (string)mailInfoJsonObject["photo"];
                            itemBean.mailTitle = (string)mailInfoJsonObject["title"];
                            itemBean.mailContext = (string)mailInfoJsonObject["context"];

                            // The challenger id comes from the reply's friendId key and the
                            // nickname from nickName.
                            itemBean.challengerId = (string)mailInfoJsonObject["friendId"];
                            itemBean.challengerNickname = (string)mailInfoJsonObject["nickName"];

                            itemBean.questionType = (string)mailInfoJsonObject["questionTypeId"];
                            itemBean.questionTypeLevel = Convert.ToInt32(mailInfoJsonObject["questionTypeLevel"]);
                            itemBean.questionTypeMaxLevel = Convert.ToInt32(mailInfoJsonObject["questionTypeMaxLevel"]);
                            itemBean.questionTypeCurrentExperience = Convert.ToInt32(mailInfoJsonObject["currentExp"]);
                            itemBean.questionTypeMaxExperience = Convert.ToInt32(mailInfoJsonObject["maxExp"]);

                            itemBean.mailSender = (string)mailInfoJsonObject["sender"];
                            itemBean.mailTime = (string)mailInfoJsonObject["time"];

                            itemBean.isRead = false;

                            newChallengeBean.itemBeans.Add(itemBean);
                        }
                    }
                    else
                    {
                        // A legitimate reply without mails leaves the list empty, because Initial
                        // has already run, and still reaches the callback below.
                        DebugManager.LogError("获取邮件列表失败！");
                    }

                    if (callBack != null)
                    {
                        callBack.Invoke(newChallengeBean);
                    }
                }
                else
                {
                    // A failed reply hands on the cached list and lets the next call ask again.
                    CountdownManager.Instance.ClearById(countdownIdByNewChallenge);
                    countdownIdByNewChallenge = -1;
                    if (callBack != null)
                    {
                        callBack.Invoke(newChallengeBean);
                    }
                }
            });

            // With a window of 1, a second call made right after the first returns the cached
            // bean, which may still hold the previous list if the reply has not arrived yet.
            countdownIdByNewChallenge = CountdownManager.Instance.StartCountdown(delayTimeByNewChallenge, () =>
            {
                countdownIdByNewChallenge = -1;
            });
        }
        else
        {
            if (callBack != null)
            {
                callBack.Invoke(newChallengeBean);
            }
        }
    }

    /// <summary>
    /// 获取邮件 - PK记录 
    /// </summary>
    /// <param name="playerId"></param>
    /// <param name="callBack"></param>
    public static void GetMailByChallengeHistory(string playerId, System.Action<NetworkData_MailChallengeHistoryBean> callBack)
    {
        if (countdownIdByChallengeHistory == -1)
        {
            JokerNetwork.RemoveSendCallback("logic.playerHandler.getMailsMatchResult");
            sendData.Clear();
            sendData.Add("playerId", playerId);
            // Field names here differ from the new-challenge reply: challenger data comes from
            // challengerId and challengerNickname, and the reply adds matchResult, isFriend and
            // isRobot.
            JokerNetwork.Send("logic.playerHandler.getMailsMatchResult", sendData, (jsonObject) =>
            {
                if (JokerNetwork.CheckDataLegitimacy(jsonObject))
                {
                    DebugManager.LogError("获取邮件列表成功！数据：" + jsonObject.ToString());
                    challengeHistoryBean.Initial();
                    if (jsonObject.ContainsKey("mails"))
                    {
                        JsonArray mailInfoJsonArray = (JsonArray)jsonObject["mails"];

                        for (int i = 0; i < mailInfoJsonArray.Count; i++)
                        {
                            JsonObject mailInfoJsonObject = (JsonObject)mailInfoJsonArray[i];

                            NetworkData_MailChallengeHistoryItemBean itemBean = new NetworkData_MailChallengeHistoryItemBean();

                            itemBean.mailId = Convert.ToInt32(mailInfoJsonObject["mailId"]);
                            itemBean.mailPhoto = (string)mailInfoJsonObject["photo"];
                            itemBean.mailTitle = (string)mailInfoJsonObject["title"];
                            itemBean.mailContext = (string)mailInfoJsonObject["context"];

                            itemBean.challengerId = (string)mailInfoJsonObject["challengerId"];
                            itemBean.challengerNickname = (string)mailInfoJsonObject["challengerNickname"];

                            itemBean.matchResult = Convert.ToInt32(mailInfoJsonObject["matchResult"]);

                            itemBean.questionType = (string)mailInfoJsonObject["questionTypeId"];
                            itemBean.questionTypeLevel = Convert.ToInt32(mailInfoJsonObject["questionTypeLevel"]);
                            itemBean.questionTypeMaxLevel = Convert.ToInt32(mailInfoJsonObject["questionTypeMaxLevel"]);
                            itemBean.questionTypeCurrentExperience = Convert.ToInt32(mailInfoJsonObject["currentExp"]);
                            itemBean.questionTypeMaxExperience = Convert.ToInt32(mailInfoJsonObject["maxExp"]);

                            // isFriend and isRobot map only 1 to true; any other value gives
                            // false.
                            itemBean.isFriend = Convert.ToInt32(mailInfoJsonObject["isFriend"]) == 1 ? true : false;

                            itemBean.mailSender = (string)mailInfoJsonObject["sender"];
                            itemBean.mailTime = (string)mailInfoJsonObject["time"];

                            itemBean.isRead = false;

                            itemBean.isRobot = Convert.ToInt32(mailInfoJsonObject["isRobot"]) == 1 ? true : false;

                            challengeHistoryBean.itemBeans.Add(itemBean);
                        }
                    }
                    else
                    {
                        DebugManager.LogError("获取邮件列表失败！");
                    }

                    if (callBack != null)
                    {
                        callBack.Invoke(challengeHistoryBean);
                    }
                }
                else
                {
                    // A failed reply hands on the cached list and lets the next call ask again.
                    CountdownManager.Instance.ClearById(countdownIdByChallengeHistory);
                    countdownIdByChallengeHistory = -1;
                    if (callBack != null)
                    {
                        callBack.Invoke(challengeHistoryBean);
                    }
                }
            });

            // History uses the same 180 window as regular mail but, unlike regular mail, reopens
            // early on a failed reply.
            countdownIdByChallengeHistory = CountdownManager.Instance.StartCountdown(delayTimeByChallengeHistory, () =>
            {
                countdownIdByChallengeHistory = -1;
            });
        }
        else
        {
            if (callBack != null)
            {
                callBack.Invoke(challengeHistoryBean);
            }
        }
    }

    /// <summary>
    /// 得到战斗结果 - PK记录
    /// </summary>
    /// <param name="playerId"></param>
    /// <param name="mailId"></param>
    /// <param name="callBack"></param>
    public static void GetBattleResult(string playerId, int mailId, System.Action<JsonObject> callBack)
    {
        // A local payload means this request leaves the list getters' shared sendData untouched.
        JsonObject sendData = new JsonObject();
        sendData.Add("playerId", playerId);
        sendData.Add("mailId", mailId);
        JokerNetwork.Send("logic.playerHandler.getMatchResultInfo", sendData, (jsonObject) =>
        {
            DebugManager.LogError("PK结果：" + jsonObject.ToString());
            if (JokerNetwork.CheckDataLegitimacy(jsonObject))
            {
                if (callBack != null)
                {
                    // The whole reply object is passed on unparsed; nothing is cached, so each
                    // call sends a request.
                    callBack.Invoke(jsonObject);
                }
            }
            else
            {
                if (callBack != null)
                {
                    // A failed check yields null rather than a code, so callers must test for
                    // null.
                    callBack.Invoke(null);
                }
            }
        });
    }

    /// <summary>
    /// 领取邮件
    /// </summary>
    /// <param name="mailId"></param>
    /// <param name="callBack"></param>
    public static void Receive(string playerId, int mailId, System.Action<int> callBack)
    {
        JsonObject sendData = new JsonObject();
        sendData.Add("playerId", playerId);
        // mailId is sent as an integer, matching the int parsed from each mail's mailId.
        sendData.Add("mailId", mailId);
        JokerNetwork.Send("logic.playerHandler.receiveMail", sendData, (jsonObject) =>
        {
            // Unlike the list getters, this tests only CheckTimeout: a reply that is not a timeout
            // reports its code field, and a timeout reports 500. Receiving does not update
            // normalBean, so that mail's isReceive stays stale until a refetch after the window.
            if (!JokerNetwork.CheckTimeout(jsonObject))
            {
                if (callBack != null)
                {
                    callBack.Invoke(Convert.ToInt32(jsonObject["code"]));
                }
            }
            else
            {
                if (callBack != null)
                {
                    callBack.Invoke(500);
                }
            }
        });
    }
}
