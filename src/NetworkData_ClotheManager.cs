/*
 * Sends requests to buy and to equip a piece of clothing for a player's role, and reports each
 * outcome as an integer code. Buy and Use build the same three-key payload (playerId, spine
 * carrying the role id, clothe) and differ only in route. Each callback receives the server's code
 * when the reply passes CheckDataLegitimacy, otherwise 500.
 */
using System;
using Joker;
using Joker.JokerJson;
using Joker.Network;

public class NetworkData_ClotheManager
{
    public static void Buy(string playerId, string roleId, string clotheId, System.Action<int> callBack)
    {
        JsonObject buyClotheData = new JsonObject();
        buyClotheData.Add("playerId", playerId);
        buyClotheData.Add("spine", roleId);
        buyClotheData.Add("clothe", clotheId);

        // The callback runs when the reply arrives, not before Buy returns; a null callBack is
        // allowed and is simply skipped.
        JokerNetwork.Send("logic.playerHandler.buyClothe", buyClotheData, (jsonObject) =>
        {
            DebugManager.LogError("够买衣服结果：" + jsonObject);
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
                    // 500 is reported for any reply that fails the check, so callers cannot tell
                    // it apart from a server-sent code of 500.
                    callBack.Invoke(500);
                }
            }
        });
    }

    public static void Use(string playerId, string roleId, string clotheId, System.Action<int> callBack)
    {
        JsonObject userClotheData = new JsonObject();
        userClotheData.Add("playerId", playerId);
        userClotheData.Add("spine", roleId);
        userClotheData.Add("clothe", clotheId);

        JokerNetwork.Send("logic.playerHandler.EquipClothe", userClotheData, (jsonObject) =>
        {
            DebugManager.LogError("使用衣服结果：" + jsonObject);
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
