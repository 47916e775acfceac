/*
 * Runs the prop shop panel: each time it is enabled, it reloads the purchasable props, binds them
 * one per Lobby_PropStoreItem slot and selects the first. Items call back into SelectEvent through
 * the static Instance, which highlights one item, shows its brief and price, and records it as the
 * selection. BuyEvent buys one unit of the recorded item, checking the matching coin or diamond
 * balance locally first. On success it updates the local balance, the item count and the banner.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// 功能：道具商店系统
/// </summary>
public class Lobby_PropStoreManager : MonoBehaviour 
{
    /// <summary>
    /// Set in Awake; Lobby_PropStoreItem.SelectEvent reaches the manager through this field, so
    /// items can only select once this object has awoken.
    /// </summary>
    public static Lobby_PropStoreManager Instance;              // 单例对象

    [SerializeField]
    private Lobby_PropStoreItem[] propStoreItems;       // 道具列表

    [SerializeField]
    private tk2dDynamicText textPropBrief;              // 道具简介

    [SerializeField]
    private tk2dBaseSprite priceIcon;                   // 价格图标

    [SerializeField]
    private tk2dDynamicText textPropPrice;              // 道具价格
       

    private Lobby_PropStoreItem selectedPropStoreItem;  // 当前选中的道具信息

    private List<LocalData_PropBean> propBeans;         // 道具信息

    private Joker.JokerJson.JsonObject sendData = new Joker.JokerJson.JsonObject();     // 发送数据




    #region 继承方法

    void Awake()
    {
        Instance = this;
    }

    /// <summary>
    /// Initialisation runs on every enable rather than once, so counts and selection are rebuilt
    /// each time the panel is shown.
    /// </summary>
    void OnEnable()
    {
        // 初始化
        Initial();
    }

    #endregion





    /// <summary>
    /// 初始化
    /// </summary>
    private void Initial()
    {
        // 读取本地所有可购买道具
        propBeans = LocalData_PropManager.GetProps();

        // 初始化界面显示
        for (int index = 0; index < propBeans.Count; index++)
        {
            // Props beyond the number of slots are not shown, and slots beyond the number of props
            // are not initialised.
            if (index < propStoreItems.Length)
            {
                propStoreItems[index].Initial(propBeans[index]);
            }

            if (index == 0)
            {
                // The first slot is bound just above in the same iteration, so its prop bean is
                // set before SelectEvent reads it.
                SelectEvent(propStoreItems[index]);
            }
        }
    }


    #region 按钮事件

    /// <summary>
    /// 选中列表某道具事件
    /// </summary>
    public void SelectEvent(Lobby_PropStoreItem propStoreItem)
    {
        // 所有道具停止动画
        foreach (Lobby_PropStoreItem item in propStoreItems)
        {
            // Every item is reset to Standby first, so only the item played next shows the
            // Selected animation.
            item.StopAnimation();
        }

        // 显示选中道具信息
        propStoreItem.PlayAnimation();

        // 显示道具简介
        textPropBrief.SetText(propStoreItem.GetPropBean().propBrief);

        // 显示道具价格
        if (propStoreItem.GetPropBean().propType.Equals("Coin"))
        {
            priceIcon.SetSprite("Icon_Coin");
            // The price turns black when the balance covers it and red otherwise: a price of 300
            // with 250 coins is red, and with 300 coins it is black.
            if (NetworkData_CurrencyManager.GetCurrencys().coinCount >= propStoreItem.GetPropBean().propPrice)
            {
                textPropPrice.SetColor(Color.black);
            }
            else
            {
                textPropPrice.SetColor(Color.red);
            }
        }
        else
        {
            // Any prop type other than "Coin" is priced and checked in diamonds.
            priceIcon.SetSprite("Icon_Diamond");
            if (NetworkData_CurrencyManager.GetCurrencys().diamondCount >= propStoreItem.GetPropBean().propPrice)
            {
                textPropPrice.SetColor(Color.black);
            }
            else
            {
                textPropPrice.SetColor(Color.red);
            }
        }
        textPropPrice.SetText(propStoreItem.GetPropBean().propPrice.ToString());

        // 记录选中的道具信息
        selectedPropStoreItem = propStoreItem;
    }

    /// <summary>
    /// 购买事件
    /// </summary>
    private void BuyEvent()
    {
        // Nothing is bought until an item has been selected.
        if (selectedPropStoreItem != null)
        {
            int tHavePriceCount = 0;
            int tNeedPriceCount = selectedPropStoreItem.GetPropBean().propPrice;

            if (selectedPropStoreItem.GetPropBean().propType.Equals("Coin"))
            {
                tHavePriceCount = NetworkData_CurrencyManager.GetCurrencys().coinCount;
            }
            else 
            {
                tHavePriceCount = NetworkData_CurrencyManager.GetCurrencys().diamondCount;
            }

            // Checked locally before any request; a shortfall shows the same prompt as status 1019
            // without contacting the server.
            if (tHavePriceCount >= tNeedPriceCount)
            {
                // 开启等待效果
                LoadingManager.Instance.Open(true);

                // 购买数量
                int tBuyCount = 1;

                // 购买道具
                NetworkData_PropManager.Buy(PlayerInfoManager.GetSelfPlayerInfo().GetPlayerId(), selectedPropStoreItem.GetPropBean().propId, tBuyCount, delegate(int stateCode)
                {
                    // 提示信息 200=购买成功  1019=没钱购买  其他=购买失败
                    DebugManager.Log("购买道具结果：" + stateCode);
                    LoadingManager.Instance.Close();
                    if (stateCode == 200)
                    {
                        selectedPropStoreItem.AddCount(tBuyCount);

                        if (selectedPropStoreItem.GetPropBean().propType.Equals("Coin"))
                        {
                            // The new balance comes from the amounts read before the request: 500
                            // coins and a price of 300 leave 200.
                            NetworkData_CurrencyManager.GetCurrencys().coinCount = tHavePriceCount - tNeedPriceCount;
                        }
                        else 
                        {
                            NetworkData_CurrencyManager.GetCurrencys().diamondCount = tHavePriceCount - tNeedPriceCount;
                        }

                        // The banner is refreshed after the local balance changes, so it shows the
                        // new amount.
                        Lobby_BannerManager.Instance.UpdateCurrency(false);
                        SingletonManager<PromptBoxManager>.Instance.Open(PromptIdManager.BuySuccess);

                        AnalyticsManager.Instance.BuyProp(selectedPropStoreItem.GetPropBean().propId, tBuyCount, tNeedPriceCount);
                    }
                    else if (stateCode == 1018)
                    {
                        // Status 1018 shows the same failure prompt as any unlisted status.
                        SingletonManager<PromptBoxManager>.Instance.Open(PromptIdManager.BuyFailure);
                    }
                    else if (stateCode == 1019)
                    {
                        SingletonManager<PromptBoxManager>.Instance.Open(PromptIdManager.PriceShortage);
                    }
                    else
                    {
                        SingletonManager<PromptBoxManager>.Instance.Open(PromptIdManager.BuyFailure);
                    }
                });
            }
            else
            {
                SingletonManager<PromptBoxManager>.Instance.Open(PromptIdManager.PriceShortage);
            }
        }
    }
    #endregion

}
