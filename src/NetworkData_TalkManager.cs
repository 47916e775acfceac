/*
 * Wraps the talk requests on the JokerNetwork client. GetTalk fetches the talk list once and
 * caches it in a static bean, SendTalk sends one talk line, and ReceiveTalk installs a single
 * listener for incoming talk. All sends share one static JsonObject that is cleared and refilled
 * before each request.
 */
using UnityEngine;
using Joker.JokerJson;
using Joker.Network;

public class NetworkData_TalkManager {

	private static NetworkData_TalkBean talkBean = new NetworkData_TalkBean ();

	private static JsonObject sendData = new JsonObject ();

	public static void GetTalk(System.Action<NetworkData_TalkBean> callBack) {
		// Cache check: a request is made only while the bean holds no items. A failed request
		// leaves it empty, so the next call retries.
		if (talkBean.itemBeans.Count <= 0) {
			// Dropping any earlier callback for this route first keeps at most one pending
			// response handler.
			JokerNetwork.RemoveSendCallback ("logic.playerHandler.GetTalkConfig");
			sendData.Clear ();
			JokerNetwork.Send ("logic.playerHandler.GetTalkConfig", sendData, (JsonObject jsonObject) => {
				if (JokerNetwork.CheckDataLegitimacy (jsonObject)) {
					DebugManager.Log ("获取对话集合成功！数据：" + jsonObject.ToString ());
					int state = System.Convert.ToInt32(jsonObject ["code"]);
					if (state == 200) {
						// Initial runs before filling, so the bean is rebuilt rather than appended
						// to. Each key of talkContexts becomes a talkId with its string as the
						// text.
						talkBean.Initial ();
						talkBean.talkMaxCount = System.Convert.ToInt32(jsonObject ["talkMaxCount"]);
						talkBean.talkLimitTime = System.Convert.ToInt32(jsonObject ["talkLimitTime"]);
						JsonObject tempJsonObject = (JsonObject)jsonObject ["talkContexts"];
						foreach (string key in tempJsonObject.Keys) {
							NetworkData_TalkItemBean tempBean = new NetworkData_TalkItemBean ();
							tempBean.talkId = key;
							tempBean.talkContext = (string)tempJsonObject [key];
							talkBean.itemBeans.Add (tempBean);
						}
					} else {
						DebugManager.Log ("获取对话集合失败！");
					}
				} else {
					DebugManager.Log ("获取对话集合失败！");
				}
				// The callback runs on success and on failure alike, with the same bean.
				if (callBack != null) {
					callBack (talkBean);
				}
			});
		} else {
			if (callBack != null) {
				callBack (talkBean);
			}
		}

	}

    public static void SendTalk(string playerId, string talkId, System.Action<int> callBack) {
		JokerNetwork.RemoveSendCallback ("logic.matchHandler.talk");
		sendData.Clear ();
        sendData.Add("playerId", playerId);
		sendData.Add ("talkId", talkId);
		// The callback receives the server's code, or 500 when the response fails the legitimacy
		// check.
		JokerNetwork.Send ("logic.matchHandler.talk", sendData, (JsonObject jsonObject) => {
            if (JokerNetwork.CheckDataLegitimacy(jsonObject)) {
                DebugManager.Log("发送玩家对话成功！数据：" + jsonObject.ToString());
                if (callBack != null) {
                    callBack(System.Convert.ToInt32(jsonObject["code"]));
                }
            }
            else {
                DebugManager.Log("发送玩家对话失败！");
                if (callBack != null) {
                    callBack(500);
                }
            }
        });
    }

    public static void ReceiveTalk(string playerId, System.Action<string, string> callBack) {
        // Removing first means repeated calls replace the onTalk handler instead of stacking.
        RemoveReceiveTalk();
        JokerNetwork.Receive("onTalk", (JsonObject jsonObject) => {
            if (JokerNetwork.CheckDataLegitimacy(jsonObject)) {
                DebugManager.Log("接收玩家对话成功！数据：" + jsonObject.ToString());
                if (callBack != null) {
					callBack ((string)jsonObject ["playerId"], (string)jsonObject ["talkId"]);
                }
            }
            else {
                DebugManager.LogError("接收玩家对话失败！");
            }
        });
    }

    public static void RemoveReceiveTalk() {
        JokerNetwork.RemoveReceive("onTalk");
    }

}
