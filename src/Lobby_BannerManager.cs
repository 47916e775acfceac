/*
 * Fills the lobby's top banner with the player's portrait, nickname, diamonds, coins and energy,
 * and runs a once-a-second energy recovery countdown. Start registers the static Instance and
 * loads currency from the network. Every currency path ends in SetPhysical, which calls
 * CheckUpdatePhysicalRecoveryTime to start or stop the repeating UpdatePhysicalRecoveryTime tick.
 * The tick keeps minutes and seconds in fields; when they run out, it adds one energy to the
 * shared currency record and restarts the cycle. The three purchase methods show the loading
 * overlay, fetch a store item, confirm through a prompt box, send the purchase and then refetch
 * currency.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 主界面横幅管理器
/// </summary>
public class Lobby_BannerManager : MonoBehaviour
{
    /// <summary>
    /// Set in Start and cleared in OnDestroy, so it is null before this banner's first Start;
    /// Lobby_RoleManager.SetSpine calls SetPlayerPhoto through it.
    /// </summary>
    public static Lobby_BannerManager Instance;

    #region 玩家头像
    [SerializeField]
    private tk2dBaseSprite playerPhoto;
    #endregion
    #region 玩家昵称
    [SerializeField]
    private tk2dDynamicText textPlayerNickname;
    #endregion
    #region 钻石
    [SerializeField]
    private tk2dDynamicText textDiamond;
    #endregion
    #region 金币
    [SerializeField]
    private tk2dDynamicText textCoin;
    #endregion
    #region 能量
    [SerializeField]
    private tk2dDynamicText textPhysical;
    #endregion
    #region 能量恢复计时
    [SerializeField]
    private tk2dDynamicText textPhysicalRecoveryTime;
    #endregion

    [SerializeField]
    private Animation bannerAnimation;

    private int surplusHour;
    /// <summary>
    /// Minutes and seconds left in the current recovery cycle, set by
    /// CheckUpdatePhysicalRecoveryTime and counted down once a second by
    /// UpdatePhysicalRecoveryTime.
    /// </summary>
    private int surplusMinute;
    private int surplusSecond;

    [SerializeField]
    private GameObject buttonWatchMatch;

    // Use this for initialization
    void Start()
    {
        Instance = this;

        Initial();
    }

    private void Initial()
    {
        SetPlayerPhoto("Photo_" + PlayerInfoManager.GetSelfPlayerInfo().GetPlayerRole());
        SetPlayerNickname(PlayerInfoManager.GetSelfPlayerInfo().GetPlayerNickname());
        // Passing true asks the server, so the currency labels are filled only when the reply's
        // callback runs.
        UpdateCurrency(true);
    }

    /// <summary>
    /// 更新货币
    /// </summary>
    /// <param name="networkUpdate">等于true，从网络加载；等于false，从变量中加载</param>
    public void UpdateCurrency(bool networkUpdate)
    {
        if (networkUpdate)
        {
            // The callback fills the labels from the returned bean, but the recovery timer inside
            // SetPhysical reads the parameterless GetCurrencys() record instead.
            NetworkData_CurrencyManager.GetCurrencys(PlayerInfoManager.GetSelfPlayerInfo().GetPlayerId(), delegate (NetworkData_CurrencyBean currencyBean)
            {
                SetDiamond(currencyBean.diamondCount);
                SetCoin(currencyBean.coinCount);
                SetPhysical(currencyBean.physicalCount, currencyBean.maxPhysicalCount);
            });
        }
        else
        {
            // No request is made here: every value comes from the record returned by the
            // parameterless GetCurrencys().
            SetDiamond(NetworkData_CurrencyManager.GetCurrencys().diamondCount);
            SetCoin(NetworkData_CurrencyManager.GetCurrencys().coinCount);
            SetPhysical(NetworkData_CurrencyManager.GetCurrencys().physicalCount, NetworkData_CurrencyManager.GetCurrencys().maxPhysicalCount);
        }
    }

    public void SetPlayerPhoto(string playerPhotoName)
    {
        playerPhoto.SetSprite(playerPhotoName);
    }

    private void SetPlayerNickname(string playerNickname)
    {
        textPlayerNickname.SetText(playerNickname);
    }

    private void SetDiamond(int diamondValue)
    {
        textDiamond.SetText(diamondValue.ToString());
    }

    private void SetCoin(int coinValue)
    {
        textCoin.SetText(coinValue.ToString());
    }

    private void SetPhysical(int physicalValue, int maxPhysicalValue)
    {
        // Shown as current/max, so 3 and 5 give "3/5"; the countdown is then re-evaluated against
        // the shared record.
        textPhysical.SetText(physicalValue + "/" + maxPhysicalValue);

        CheckUpdatePhysicalRecoveryTime();
    }

    private void CheckUpdatePhysicalRecoveryTime()
    {
        // The countdown runs only while energy is below its maximum; at full energy the timer
        // label is hidden and the running repeat is cancelled.
        if (NetworkData_CurrencyManager.GetCurrencys().physicalCount < NetworkData_CurrencyManager.GetCurrencys().maxPhysicalCount)
        {
            // A positive remaining time resumes a partly elapsed cycle, and zero or less falls
            // back to the full recovery time. For example, 125 seconds gives surplusMinute 2 and
            // surplusSecond 5.
            int recoveryTime = NetworkData_CurrencyManager.GetCurrencys().physicalRecoverySurplusTime;
            if (recoveryTime <= 0)
                recoveryTime = NetworkData_CurrencyManager.GetCurrencys().physicalRecoveryTime;
            surplusMinute = recoveryTime / 60;
            surplusSecond = recoveryTime % 60;
            // InvokeRepeating finds the method by its name string, so renaming
            // UpdatePhysicalRecoveryTime stops the tick. Cancelling first keeps repeated calls
            // from stacking several ticks that would each count down a second.
            CancelInvoke("UpdatePhysicalRecoveryTime");
            InvokeRepeating("UpdatePhysicalRecoveryTime", 1, 1);
        }
        else
        {
            CancelInvoke("UpdatePhysicalRecoveryTime");
            if (textPhysicalRecoveryTime.gameObject.activeSelf)
                textPhysicalRecoveryTime.gameObject.SetActive(false);
        }
    }

    private void UpdatePhysicalRecoveryTime()
    {
        // Example from 2 minutes 5 seconds: the ticks show 02:04 down to 02:00. The next tick sets
        // 1 and 60, decrements to 59 and shows 01:59. From 00:01 the display reaches 00:00, and
        // the following tick takes the else branch.
        if (surplusMinute > 0 || surplusSecond > 0)
        {
            if (surplusMinute > 0 && surplusSecond == 0)
            {
                surplusMinute--;
                surplusSecond = 60;

                // Refreshes the energy label once at each minute rollover, picking up any change
                // made to the shared record.
                textPhysical.SetText(NetworkData_CurrencyManager.GetCurrencys().physicalCount + "/" + NetworkData_CurrencyManager.GetCurrencys().maxPhysicalCount);
            }
            if (surplusMinute == 0 && surplusSecond == 0)
                NetworkData_CurrencyManager.GetCurrencys().physicalCount++;

            if (surplusSecond > 0)
                surplusSecond--;

            if (!textPhysicalRecoveryTime.gameObject.activeSelf)
                textPhysicalRecoveryTime.gameObject.SetActive(true);

            // Zero-pads each part to two digits, so 7 minutes 5 seconds show as "07:05".
            string strSurplusMinute = surplusMinute.ToString();
            if (strSurplusMinute.Length == 1)
                strSurplusMinute = "0" + strSurplusMinute;
            string strSurplusSecond = surplusSecond.ToString();
            if (strSurplusSecond.Length == 1)
                strSurplusSecond = "0" + strSurplusSecond;
            textPhysicalRecoveryTime.SetText(strSurplusMinute + ":" + strSurplusSecond);
        }
        else
        {
            if (textPhysicalRecoveryTime.gameObject.activeSelf)
                textPhysicalRecoveryTime.gameObject.SetActive(false);

            // The countdown has run out: energy goes up by one, capped at the maximum, and
            // CheckUpdatePhysicalRecoveryTime starts the next cycle, a full recovery time long, or
            // hides the timer.
            if (NetworkData_CurrencyManager.GetCurrencys().physicalCount < NetworkData_CurrencyManager.GetCurrencys().maxPhysicalCount)
                NetworkData_CurrencyManager.GetCurrencys().physicalCount++;
            // Stores a full cycle as the remaining time, so the CheckUpdatePhysicalRecoveryTime
            // call below starts the next countdown from physicalRecoveryTime.
            NetworkData_CurrencyManager.GetCurrencys().physicalRecoverySurplusTime = NetworkData_CurrencyManager.GetCurrencys().physicalRecoveryTime;
            textPhysical.SetText(NetworkData_CurrencyManager.GetCurrencys().physicalCount + "/" + NetworkData_CurrencyManager.GetCurrencys().maxPhysicalCount);
            CheckUpdatePhysicalRecoveryTime();
        }
    }

    private void OpenBuyDiamond()
    {
        // The overlay opened here is closed inside the callback on both branches, so it stays up
        // until the store request answers.
        LoadingManager.Instance.Open();
        NetworkData_StoreManager.GetDiamondItems(PlayerInfoManager.GetSelfPlayerInfo().GetPlayerId(), delegate (List<NetworkData_StoreItemBean> diamondStoreItemDatas)
        {
            // An empty list opens the ZanWeiKaiFang prompt instead of the diamond store.
            if (diamondStoreItemDatas.Count > 0)
            {
                LobbyManager.Instance.OpenDiamondStore(diamondStoreItemDatas);
            }
            else
                SingletonManager<PromptBoxManager>.Instance.Open(PromptIdManager.ZanWeiKaiFang);
            LoadingManager.Instance.Close();
        });
    }

    private void OpenBuyCoin()
    {
        LoadingManager.Instance.Open();
        NetworkData_StoreManager.GetCoinItem(PlayerInfoManager.GetSelfPlayerInfo().GetPlayerId(), delegate (NetworkData_StoreItemBean storeItemBean)
        {
            // A null item opens the ZanWeiKaiFang prompt. Otherwise the price is checked against
            // the locally held diamond count first, so a player who is short gets PriceShortage
            // with no confirmation step.
            if (storeItemBean != null)
            {
                if (storeItemBean.itemPrice <= NetworkData_CurrencyManager.GetCurrencys().diamondCount)
                {
                    // The prompt argument joins the price, cast to int, and the item count with
                    // "#"; a price of 30 and a count of 500 give "30#500".
                    string message = (int)storeItemBean.itemPrice + "#" + storeItemBean.itemCount;
                    SingletonManager<PromptBoxManager>.Instance.Open(PromptIdManager.BuyCoin, message, delegate (ePromptBoxOperationType operationType)
                    {
                        switch (operationType)
                        {
                            case ePromptBoxOperationType.Confirm:
                                // Only Confirm buys; any other choice closes the prompt without
                                // a request.
                                NetworkData_StoreManager.BuyCoin(PlayerInfoManager.GetSelfPlayerInfo().GetPlayerId(), storeItemBean.itemId, delegate (int stateCode)
                                {
                                    // Status 200 counts as success and triggers a network currency
                                    // refresh, so the banner shows the new balances; any other
                                    // code shows BuyFailure and leaves the labels unchanged.
                                    if (stateCode == 200)
                                    {
                                        UpdateCurrency(true);
                                        SingletonManager<PromptBoxManager>.Instance.Open(PromptIdManager.BuySuccess);
                                    }
                                    else
                                    {
                                        SingletonManager<PromptBoxManager>.Instance.Open(PromptIdManager.BuyFailure);
                                    }
                                });
                                break;
                            default:
                                break;
                        }
                    });
                }
                else
                    SingletonManager<PromptBoxManager>.Instance.Open(PromptIdManager.PriceShortage);
            }
            else
                SingletonManager<PromptBoxManager>.Instance.Open(PromptIdManager.ZanWeiKaiFang);
            LoadingManager.Instance.Close();
        });
    }

    private void OpenBuyPhysical()
    {
        LoadingManager.Instance.Open();
        // Same flow as OpenBuyCoin, using the physical item, the BuyPhysical prompt and the
        // BuyPhysical request.
        NetworkData_StoreManager.GetPhysicalItem(PlayerInfoManager.GetSelfPlayerInfo().GetPlayerId(), delegate (NetworkData_StoreItemBean storeItemBean)
        {
            if (storeItemBean != null)
            {
                if (storeItemBean.itemPrice <= NetworkData_CurrencyManager.GetCurrencys().diamondCount)
                {
                    string message = (int)storeItemBean.itemPrice + "#" + storeItemBean.itemCount;
                    SingletonManager<PromptBoxManager>.Instance.Open(PromptIdManager.BuyPhysical, message, delegate (ePromptBoxOperationType operationType)
                    {
                        switch (operationType)
                        {
                            case ePromptBoxOperationType.Confirm:
                                NetworkData_StoreManager.BuyPhysical(PlayerInfoManager.GetSelfPlayerInfo().GetPlayerId(), storeItemBean.itemId, delegate (int stateCode)
                                {
                                    if (stateCode == 200)
                                    {
                                        UpdateCurrency(true);
                                        SingletonManager<PromptBoxManager>.Instance.Open(PromptIdManager.BuySuccess);
                                    }
                                    else
                                    {
                                        SingletonManager<PromptBoxManager>.Instance.Open(PromptIdManager.BuyFailure);
                                    }
                                });
                                break;
                            default:
                                break;
                        }
                    });
                }
                else
                    SingletonManager<PromptBoxManager>.Instance.Open(PromptIdManager.PriceShortage);
            }
            else
                SingletonManager<PromptBoxManager>.Instance.Open(PromptIdManager.ZanWeiKaiFang);
            LoadingManager.Instance.Close();
        });
    }

    public void In()
    {
        // In and Out play clips by name, so bannerAnimation must hold clips named exactly "In" and
        // "Out".
        bannerAnimation.Play("In");
    }

    public void Out()
    {
        bannerAnimation.Play("Out");
    }

    private void OnDestroy()
    {
        // Clears the static reference so it does not keep pointing at a destroyed component.
        Instance = null;
    }
}
