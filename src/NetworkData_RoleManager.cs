/*
 * Sends role purchase and role selection requests, each carrying the player id and the role id.
 * Both report through an int callback: the reply's code field when the reply passes
 * CheckDataLegitimacy, and 500 otherwise. Nothing is cached, so every call sends a request.
 */
using System;
using UnityEngine;

using Joker.Network;
using Joker.JokerJson;

public class NetworkData_RoleManager
{
    /// <summary>
    /// 通过Id购买角色
    /// </summary>
    public static void Buy(string playerId, string roleId, Action<int> callBack)
    {
        JsonObject jsonObject = new JsonObject();
        jsonObject.Add("playerId", playerId);
        // The role id is sent under the key spine for both buy and use.
        jsonObject.Add("spine", roleId);
        JokerNetwork.Send("logic.playerHandler.buyRole", jsonObject, jsonObjectS =>
        {
            // The full reply is logged before the check, so failed replies are logged too.
            DebugManager.LogError("够买角色结果：" + jsonObjectS);
            if (JokerNetwork.CheckDataLegitimacy(jsonObjectS))
            {
                #region 回调
                if (callBack != null)
                {
                    callBack(Convert.ToInt32(jsonObjectS["code"]));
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
        });
    }
    /// <summary>
    /// 通过Id使用角色
    /// </summary>
    public static void Use(string playerId, string roleId, Action<int> callBack)
    {
        // Each call builds its own JsonObject, so overlapping calls do not share request data.
        JsonObject jsonObject = new JsonObject();
        jsonObject.Add("playerId", playerId);
        jsonObject.Add("spine", roleId);
        JokerNetwork.Send("logic.playerHandler.useRole", jsonObject, jsonObjectS =>
        {
            DebugManager.LogError("使用角色结果：" + jsonObjectS);
            if (JokerNetwork.CheckDataLegitimacy(jsonObjectS))
            {
                #region 回调
                if (callBack != null)
                {
                    callBack(Convert.ToInt32(jsonObjectS["code"]));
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
        });
    }
}
