/*
 * Keeps one shared currency snapshot and refreshes it from the server. GetCurrencys with a player
 * id requests the balances and overwrites the shared bean only on a legitimate reply carrying code
 * 200. It then hands the bean to the callback in every case. The parameterless GetCurrencys
 * returns that same bean without any request, so it holds zeros until the first successful fetch.
 * BuyCurrency reports a plain integer code and leaves the snapshot untouched.
 */
using System;
using Joker;
using Joker.JokerJson;
using Joker.Network;

public class NetworkData_CurrencyManager
{
    /// <summary>
    /// One instance serves the whole program: every caller gets this same object, and a later
    /// successful fetch rewrites its fields in place, so references taken earlier see the new
    /// values.
    /// </summary>
    private static NetworkData_CurrencyBean currencyBean = new NetworkData_CurrencyBean();

    /// <summary>
    /// 获取货币
    /// </summary>
    /// <param name="callBack"></param>
    public static void GetCurrencys(string playerId, System.Action<NetworkData_CurrencyBean> callBack)
    {
        JsonObject currencyData = new JsonObject();
        currencyData.Add("playerId", playerId);
        JokerNetwork.Send("logic.playerHandler.GetPlayerCurrency", currencyData, (jsonObject) =>
        {
            DebugManager.Log("获取货币：" + jsonObject);
            if (JokerNetwork.CheckDataLegitimacy(jsonObject))
            {
                // Only a reply with code 200 replaces the balances; any other keeps the previous
                // snapshot.
                if (Convert.ToInt32(jsonObject["code"]) == 200)
                {
                    currencyBean.Initial();
                    currencyBean.coinCount = Convert.ToInt32(jsonObject["coin"]);
                    currencyBean.diamondCount = Convert.ToInt32(jsonObject["diamond"]);
                    currencyBean.physicalCount = Convert.ToInt32(jsonObject["physical"]);
                    currencyBean.maxPhysicalCount = Convert.ToInt32(jsonObject["maxPhysical"]);
                    currencyBean.physicalRecoveryTime = Convert.ToInt32(jsonObject["physicalRecoveryTime"]);
                    currencyBean.physicalRecoverySurplusTime = Convert.ToInt32(jsonObject["physicalRecoverySurplusTime"]);
                    currencyBean.diamondExchangeCoin = Convert.ToInt32(jsonObject["diamondExchangeCoin"]);
                    currencyBean.diamondExchangePhysical = Convert.ToInt32(jsonObject["diamondExchangePhysical"]);
                }
            }
            // This runs outside the legitimacy check, so a failed reply still calls back with the
            // previous snapshot; for example, coinCount stays 120 if the last good fetch set it to
            // 120.
            if (callBack != null)
            {
                callBack.Invoke(currencyBean);
            }
        });
    }

    /// <summary>
    /// 获取货币
    /// </summary>
    public static NetworkData_CurrencyBean GetCurrencys()
    {
        return currencyBean;
    }

    /// <summary>
    /// 购买货币
    /// </summary>
    /// <param name="currencyId"></param>
    /// <param name="buyCount"></param>
    /// <param name="callBack"></param>
    public static void BuyCurrency(string playerId, string currencyId, int buyCount, System.Action<int> callBack)
    {
        JsonObject currencyData = new JsonObject();
        currencyData.Add("playerId", playerId);
        currencyData.Add("currencyId", currencyId);
        currencyData.Add("buyCount", buyCount);
        // The callback gets the server code when the reply passes the check, else 500.
        // currencyBean is not refreshed here, so new balances appear only after a later
        // GetCurrencys fetch.
        JokerNetwork.Send("logic.playerHandler.GetPlayerCurrency", currencyData, (jsonObject) =>
        {
            DebugManager.Log("购买货币：" + jsonObject);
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
