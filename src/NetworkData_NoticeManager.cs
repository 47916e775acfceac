/*
 * Fetches two notice texts from the server, a server notice and a game notice, and keeps each in
 * its own static string as a cache. Each getter sends its request only while its cached text is
 * null or empty. Otherwise it hands the cached text straight to the callback. A failed reply
 * stores an empty string, so the next call requests again, and the callback still receives that
 * empty text.
 */
using System;
using UnityEngine;
using Joker.Network;
using Joker.JokerJson;

public class NetworkData_NoticeManager
{
    /// <summary>
    /// 服务器公告内容
    /// </summary>
    private static string serverNoticeContext;
    /// <summary>
    /// 游戏公告内容
    /// </summary>
    private static string gameNoticeContext;

    /// <summary>
    /// 获取服务器公告
    /// </summary>
    /// <param name="callBack"></param>
    public static void GetServerNotice(Action<string> callBack)
    {
        // Null and empty both count as not yet fetched, so a notice that the server returns as
        // empty is requested again on every call.
        if (string.IsNullOrEmpty(serverNoticeContext))
        {
            JokerNetwork.Send("rank.rankHandler.GetNotice2", new JsonObject(), jsonObject =>
            {
                DebugManager.Log("服务器公告：" + jsonObject.ToString());
                if (JokerNetwork.CheckDataLegitimacy(jsonObject))
                {
                    serverNoticeContext = JokerJsonAnalytical.GetString(jsonObject, "notice");
                }
                else
                {
                    DebugManager.Log("获取服务器公告失败！");
                    // Storing Empty rather than keeping an older value means the caller gets empty
                    // text on failure and the next call retries.
                    serverNoticeContext = string.Empty;
                }
                #region 回调
                // The callback runs for valid and failed replies alike.
                if (callBack != null)
                {
                    callBack(serverNoticeContext);
                }
                #endregion
            });
        }
        else
        {
            #region 回调
            if (callBack != null)
            {
                callBack(serverNoticeContext);
            }
            #endregion
        }
    }

    /// <summary>
    /// 获取游戏公告
    /// </summary>
    /// <param name="callBack"></param>
    public static void GetGameNotice(Action<string> callBack)
    {
        // Same cache rule as the server notice, against a different route and with its own field.
        if (string.IsNullOrEmpty(gameNoticeContext))
        {
            JokerNetwork.Send("rank.rankHandler.GetNotice", new JsonObject(), jsonObject =>
            {
                DebugManager.Log("游戏公告：" + jsonObject.ToString());
                if (JokerNetwork.CheckDataLegitimacy(jsonObject))
                {
                    gameNoticeContext = JokerJsonAnalytical.GetString(jsonObject, "notice");
                }
                else
                {
                    DebugManager.Log("获取游戏公告失败！");
                    gameNoticeContext = string.Empty;
                }
                #region 回调
                if (callBack != null)
                {
                    callBack(gameNoticeContext);
                }
                #endregion
            });
        }
        else
        {
            #region 回调
            if (callBack != null)
            {
                callBack(gameNoticeContext);
            }
            #endregion
        }
    }
}
