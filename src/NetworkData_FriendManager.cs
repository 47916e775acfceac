/*
 * Fetches and caches a player's friend list, and sends friend actions. GetFriends throttles itself
 * with a countdown: a request goes out only when no countdown is active, and calls made during the
 * window get the cached bean at once. Only a legitimate reply clears and refills the shared bean,
 * but the callback gets the bean whether or not the reply passed. GivePhysical, AddFriend and
 * DeleteFriend each build their own payload and report an integer code, or 500 when the reply
 * fails its check.
 */
using System;
using Joker;
using Joker.JokerJson;
using Joker.Network;

public class NetworkData_FriendManager
{
    /// <summary>
    /// Shared cache handed to every GetFriends callback; its contents change in place on each
    /// successful refresh.
    /// </summary>
    private static NetworkData_FriendBean friendBean = new NetworkData_FriendBean();

    /// <summary>
    /// Reused by GetFriends, which clears it before adding playerId so that no key from an earlier
    /// call carries over.
    /// </summary>
    private static JsonObject sendData = new JsonObject();

    /// <summary>
    /// -1 means no throttle window is open; any other value is the id returned by StartCountdown.
    /// </summary>
    private static int countdownId = -1;

    /// <summary>
    /// Length of the throttle window passed to StartCountdown. Example: a call at time 0 sends a
    /// request, a call at 3 gets the cached bean, and once the countdown ends at 5 the next call
    /// sends again.
    /// </summary>
    private static float delayTime = 5;

    /// <summary>
    /// 获取好友
    /// </summary>
    /// <param name="playerId"></param>
    /// <param name="callBack"></param>
    public static void GetFriends(string playerId, System.Action<NetworkData_FriendBean> callBack)
    {
        if (countdownId == -1)
        {
            // This runs before Send, so it cannot remove the callback registered just below.
            JokerNetwork.RemoveSendCallback("logic.playerHandler.getFriendList");
            sendData.Clear();
            sendData.Add("playerId", playerId);
            JokerNetwork.Send("logic.playerHandler.getFriendList", sendData, (jsonObject) =>
            {
                if (JokerNetwork.CheckDataLegitimacy(jsonObject))
                {
                    DebugManager.LogError("获取好友列表成功！数据：" + jsonObject.ToString());
                    friendBean.Initial();
                    if (jsonObject.ContainsKey("info"))
                    {
                        JsonArray jsonArray = (JsonArray)jsonObject["info"];

                        for (int i = 0; i < jsonArray.Count; i++)
                        {
                            NetworkData_FriendItemBean itemBean = new NetworkData_FriendItemBean();

                            JsonObject itemJsonObject = (JsonObject)jsonArray[i];

                            itemBean.playerId = (string)itemJsonObject["playerId"];
                            itemBean.playerNickname = (string)itemJsonObject["nickName"];
                            itemBean.playerPhoto = (string)itemJsonObject["headImg"];
                            itemBean.playerTitle = (string)itemJsonObject["title"];
                            itemBean.playerState = Convert.ToInt32(itemJsonObject["state"]);
                            // Only 1 maps to true; 0 or any other number gives false.
                            itemBean.isGivePhysical = Convert.ToInt32(itemJsonObject["isSendTili"]) == 1 ? true : false;

                            friendBean.itemBeans.Add(itemBean);
                        }
                    }
                }
                else
                {
                    DebugManager.LogError("获取好友列表失败！");
                }

                // This runs outside the check, so a failed reply still returns the previous list
                // rather than an empty one, because Initial runs only on success.
                if (callBack != null)
                {
                    callBack.Invoke(friendBean);
                }
            });

            // The countdown starts right after sending rather than on the reply, so the window
            // also covers the wait for the reply and runs even if the request fails.
            countdownId = CountdownManager.Instance.StartCountdown(delayTime, () =>
            {
                countdownId = -1;
            });
        }
        else
        {
            if (callBack != null)
            {
                callBack.Invoke(friendBean);
            }
        }
    }

    /// <summary>
    /// 赠送体力
    /// </summary>
    /// <param name="playerId"></param>
    /// <param name="friendId"></param>
    /// <param name="callBack"></param>
    public static void GivePhysical(string playerId, string friendId, System.Action<int> callBack)
    {
        JsonObject sendData = new JsonObject();
        sendData.Add("playerId", playerId);
        sendData.Add("friendId", friendId);
        // This method and the two below use a local sendData, so they leave alone the shared
        // payload that GetFriends reuses.
        JokerNetwork.Send("logic.playerHandler.sendTili", sendData, (jsonObject) =>
        {
            if (JokerNetwork.CheckDataLegitimacy(jsonObject))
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

    /// <summary>
    /// 添加好友
    /// </summary>
    /// <param name="friendId"></param>
    /// <param name="callBack"></param>
    public static void AddFriend(string playerId, string friendId, System.Action<int> callBack)
    {
        JsonObject sendData = new JsonObject();
        sendData.Add("playerId", playerId);
        sendData.Add("friendId", friendId);
        JokerNetwork.Send("logic.playerHandler.addFriend", sendData, (jsonObject) =>
        {
            DebugManager.LogError("加为好友：" + jsonObject.ToString());
            // A reply that is not a timeout reports the server's code; a timeout reports 500.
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

    /// <summary>
    /// 删除好友
    /// </summary>
    /// <param name="playerId"></param>
    /// <param name="friendId"></param>
    /// <param name="callBack"></param>
    public static void DeleteFriend(string playerId, string friendId, System.Action<int> callBack)
    {
        JsonObject sendData = new JsonObject();
        sendData.Add("playerId", playerId);
        sendData.Add("friendId", friendId);
        JokerNetwork.Send("logic.playerHandler.delFriend", sendData, (jsonObject) =>
        {
            if (JokerNetwork.CheckDataLegitimacy(jsonObject))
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
