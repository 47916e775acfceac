/*
 * Starts and declines challenges for a question type over the JokerNetwork connection. Each start
 * method first drops any existing "onMatchBegin" handler and registers a new one, then fills the
 * shared sendData object and sends a request. The caller's callback is reached either through the
 * match event or through the request reply when that reply reports a failure. Because every start
 * method uses the same event name, starting a second challenge replaces the handler of the first.
 * RefuseChallengeByMailNewChallenge only sends a request and reports the reply code.
 */
using UnityEngine;
using Joker.JokerJson;
using Joker.Network;

/// <summary>
/// 网络挑战管理类.
/// </summary>
public class NetworkData_ChallengeManager
{
    /// <summary>
    /// 发送数据.
    /// </summary>
    private static JsonObject sendData = new JsonObject();

    /// <summary>
    /// 加入随机挑战空间.
    /// </summary>
    public static void StartChallengeByRandom(string playerId, string playerRole, string playerClothe,
        string questionType, System.Action<int, JsonObject> callBack)
    {
        // 移除匹配成功监听.
        JokerNetwork.RemoveReceive("onMatchBegin");

        // 监听匹配成功事件.
        JokerNetwork.Receive("onMatchBegin", (matchResultData) =>
        {
            // The handler is registered before the request is sent, so a match event arriving soon
            // after the reply still finds it. It removes itself on first use, so one registration
            // delivers at most one match result.
            DebugManager.Log("匹配结果：" + matchResultData);

            JokerNetwork.RemoveReceive("onMatchBegin");

            // The event counts as success unless it carries a "code" field, in which case that
            // value is passed on with the full event data. For example, an event without "code"
            // yields callBack(200, data).
            int code = 200;

            if (matchResultData.ContainsKey("code"))
            {
                code = System.Convert.ToInt32(matchResultData["code"]);
            }

            // callBack may be null; every invocation in these methods is guarded, so a challenge
            // can be started without a callback.
            if (null != callBack)
            {
                callBack(code, matchResultData);
            }
        });

        // Unlike the friend-based methods, no "friendId" key is sent here. The playerRole argument
        // goes under the "spine" key.
        sendData.Clear();
        sendData.Add("playerId", playerId);
        sendData.Add("spine", playerRole);
        sendData.Add("clothe", playerClothe);
        sendData.Add("questionTypeId", questionType);

        // 请求开始挑战.
        JokerNetwork.Send("logic.matchHandler.join", sendData, (challengeData) =>
        {
            if (JokerNetwork.CheckDataLegitimacy(challengeData))
            {
                DebugManager.Log("开始挑战：" + challengeData);
                int code = System.Convert.ToInt32(challengeData["code"]);

                // A 200 reply only confirms the request, and the callback then waits for
                // "onMatchBegin". Any other code ends the wait by removing the handler and is
                // passed on with null data.
                if (code != 200)
                {
                    JokerNetwork.RemoveReceive("onMatchBegin");

                    if (null != callBack)
                    {
                        callBack(code, null);
                    }
                }
            }
            else
            {
                // A reply that fails CheckDataLegitimacy is reported as code 500 with null data.
                // The handler is removed first, so no later match event reaches the callback.
                JokerNetwork.RemoveReceive("onMatchBegin");

                if (null != callBack)
                {
                    callBack(500, null);
                }
            }
        });
    }

    /// <summary>
    /// 指定好友挑战.
    /// </summary>
    public static void StartChallengeByDesignated(string ourPlayerId, string ourPlayerRole, string ourPlayerClothe,
        string designatedPlayerId, string questionType, System.Action<int, JsonObject> callBack)
    {
        // Uses the same handler and reply handling as StartChallengeByRandom. The only change is
        // the "friendId" key added to the join request.
        JokerNetwork.RemoveReceive("onMatchBegin");
        JokerNetwork.Receive("onMatchBegin", (matchResultData) =>
        {
            DebugManager.Log("匹配结果：" + matchResultData);

            JokerNetwork.RemoveReceive("onMatchBegin");

            int code = 200;

            if (matchResultData.ContainsKey("code"))
            {
                code = System.Convert.ToInt32(matchResultData["code"]);
            }

            if (null != callBack)
            {
                callBack(code, matchResultData);
            }
        });

        sendData.Clear();
        sendData.Add("playerId", ourPlayerId);
        sendData.Add("spine", ourPlayerRole);
        sendData.Add("clothe", ourPlayerClothe);
        sendData.Add("friendId", designatedPlayerId);
        sendData.Add("questionTypeId", questionType);

        // 请求开始指定挑战.
        JokerNetwork.Send("logic.matchHandler.join", sendData, (challengeData) =>
        {
            if (JokerNetwork.CheckDataLegitimacy(challengeData))
            {
                DebugManager.Log("开始挑战：" + challengeData);
                int code = System.Convert.ToInt32(challengeData["code"]);

                if (code != 200)
                {
                    JokerNetwork.RemoveReceive("onMatchBegin");

                    if (null != callBack)
                    {
                        callBack(code, null);
                    }
                }
            }
            else
            {
                JokerNetwork.RemoveReceive("onMatchBegin");

                if (null != callBack)
                {
                    callBack(500, null);
                }
            }
        });
    }

    /// <summary>
    /// 好友挑战.
    /// </summary>
    public static void StartChallengeByFriend(string ourPlayerId, string ourPlayerRole, string ourPlayerClothe, 
        string friendPlayerId, string questionType, System.Action<int, JsonObject> callBack)
    {
        // Follows the same flow as StartChallengeByDesignated with the same keys, but the request
        // goes to the challengeFriend route instead of join.
        JokerNetwork.RemoveReceive("onMatchBegin");
        JokerNetwork.Receive("onMatchBegin", (matchResultData) =>
        {
            DebugManager.Log("匹配结果：" + matchResultData);

            JokerNetwork.RemoveReceive("onMatchBegin");

            int code = 200;

            if (matchResultData.ContainsKey("code"))
            {
                code = System.Convert.ToInt32(matchResultData["code"]);
            }

            if (null != callBack)
            {
                callBack(code, matchResultData);
            }
        });

        sendData.Clear();
        sendData.Add("playerId", ourPlayerId);
        sendData.Add("spine", ourPlayerRole);
        sendData.Add("clothe", ourPlayerClothe);
        sendData.Add("friendId", friendPlayerId);
        sendData.Add("questionTypeId", questionType);

        // 请求开始好友挑战.
        JokerNetwork.Send("logic.matchHandler.challengeFriend", sendData, (challengeData) =>
        {
            if (JokerNetwork.CheckDataLegitimacy(challengeData))
            {
                DebugManager.Log("开始挑战：" + challengeData);
                int code = System.Convert.ToInt32(challengeData["code"]);

                if (code != 200)
                {
                    JokerNetwork.RemoveReceive("onMatchBegin");

                    if (null != callBack)
                    {
                        callBack(code, null);
                    }
                }
            }
            else
            {
                JokerNetwork.RemoveReceive("onMatchBegin");

                if (null != callBack)
                {
                    callBack(500, null);
                }
            }
        });
    }

    /// <summary>
    /// 开始好友通过在线邮箱挑战.
    /// </summary>
    public static void StartChallengeByMail(string ourPlayerId, string ourPlayerRole, string ourPlayerClothe,
        string designatedPlayerId, string questionType, System.Action<int, JsonObject> callBack)
    {
        // Sends the same keys to the same join route as StartChallengeByDesignated, so the two
        // requests are identical for equal arguments.
        JokerNetwork.RemoveReceive("onMatchBegin");
        JokerNetwork.Receive("onMatchBegin", (matchResultData) =>
        {
            DebugManager.Log("匹配结果：" + matchResultData);

            JokerNetwork.RemoveReceive("onMatchBegin");

            int code = 200;

            if (matchResultData.ContainsKey("code"))
            {
                code = System.Convert.ToInt32(matchResultData["code"]);
            }

            if (null != callBack)
            {
                callBack(code, matchResultData);
            }
        });

        sendData.Clear();
        sendData.Add("playerId", ourPlayerId);
        sendData.Add("spine", ourPlayerRole);
        sendData.Add("clothe", ourPlayerClothe);
        sendData.Add("friendId", designatedPlayerId);
        sendData.Add("questionTypeId", questionType);

        // 请求开始邮箱挑战.
        JokerNetwork.Send("logic.matchHandler.join", sendData, (challengeData) =>
        {
            if (JokerNetwork.CheckDataLegitimacy(challengeData))
            {
                DebugManager.Log("开始挑战：" + challengeData);
                int code = System.Convert.ToInt32(challengeData["code"]);

                if (code != 200)
                {
                    JokerNetwork.RemoveReceive("onMatchBegin");

                    if (null != callBack)
                    {
                        callBack(code, null);
                    }
                }
            }
            else
            {
                JokerNetwork.RemoveReceive("onMatchBegin");

                if (null != callBack)
                {
                    callBack(500, null);
                }
            }
        });
    }

    /// <summary>
    /// 好友在线邮箱挑战.
    /// </summary>
    public static void StartChallengeByMailNewChallenge(string playerId, int mailId, System.Action<int, JsonObject> callBack)
    {
        // Uses the same listener and reply handling as the other start methods. The request
        // carries only the player id and the mail id and goes to the startChallengeOffLine route.
        JokerNetwork.RemoveReceive("onMatchBegin");
        JokerNetwork.Receive("onMatchBegin", (matchResultData) =>
        {
            DebugManager.Log("匹配结果：" + matchResultData);

            JokerNetwork.RemoveReceive("onMatchBegin");

            int code = 200;

            if (matchResultData.ContainsKey("code"))
            {
                code = System.Convert.ToInt32(matchResultData["code"]);
            }

            if (null != callBack)
            {
                callBack(code, matchResultData);
            }
        });

        sendData.Clear();
        sendData.Add("playerId", playerId);
        // mailId is added as an int, not as a string.
        sendData.Add("mailId", mailId);

        // 请求开始离线挑战.
        JokerNetwork.Send("logic.matchHandler.startChallengeOffLine", sendData, (challengeData) =>
        {
            if (JokerNetwork.CheckDataLegitimacy(challengeData))
            {
                DebugManager.Log("开始挑战：" + challengeData);
                int code = System.Convert.ToInt32(challengeData["code"]);

                if (code != 200)
                {
                    JokerNetwork.RemoveReceive("onMatchBegin");

                    if (null != callBack)
                    {
                        callBack(code, null);
                    }
                }
            }
            else
            {
                JokerNetwork.RemoveReceive("onMatchBegin");

                if (null != callBack)
                {
                    callBack(500, null);
                }
            }
        });
    }

    /// <summary>
    /// 拒绝通过在线邮箱挑战.
    /// </summary>
    public static void RefuseChallengeByMailNewChallenge(string playerId, int mailId, System.Action<int> callBack)
    {
        // Uses its own JsonObject rather than sendData and registers no "onMatchBegin" handler, so
        // it leaves a challenge that is waiting for a match undisturbed.
        JsonObject recieveData = new JsonObject();

        recieveData.Add("playerId", playerId);
        recieveData.Add("mailId", mailId);

        // 请求移除.
        JokerNetwork.Send("logic.matchHandler.cancelChallengeOffLine", recieveData, (jsonObject) =>
        {
            if (JokerNetwork.CheckDataLegitimacy(jsonObject))
            {
                if (null != callBack)
                {
                    // Any code from a legitimate reply, 200 or not, goes straight to the callback;
                    // a reply that fails the check becomes 500.
                    callBack(System.Convert.ToInt32(jsonObject["code"]));
                }
            }
            else
            {
                if (null != callBack)
                {
                    callBack(500);
                }
            }
        });
    }
}
