/*
 * Shows one diamond-store offer and buys it. Initial keeps the bean and writes its icon, name,
 * count, price and multiple into whichever display fields are assigned; Buy later sends that
 * bean's item id for the signed-in player and shows a success or failure prompt.
 */
using UnityEngine;

/// <summary>
/// 大厅-钻石商店项
/// </summary>
public class Lobby_DiamondStoreItem : MonoBehaviour 
{
    //项数据
    private NetworkData_StoreItemBean diamondStoreItemBean;

    //物品图标
    [SerializeField]
    private tk2dBaseSprite itemIcon;

    //物品名称
    [SerializeField]
    private tk2dDynamicText textName;

    //物品数量
    [SerializeField]
    private tk2dDynamicText textCount;

    //物品价格
    [SerializeField]
    private tk2dDynamicText textPrice;

    //物品倍数
    [SerializeField]
    private tk2dDynamicText textMultiple;

	//初始化
	public void Initial (NetworkData_StoreItemBean diamondStoreItemBean) 
	{
        // Stored because Buy needs its itemId, so Initial must run before a purchase.
        this.diamondStoreItemBean = diamondStoreItemBean;

        // Each display field is checked for null, so a card layout may leave any of them
        // unassigned.
        if (itemIcon != null)
        {
            itemIcon.SetSprite(diamondStoreItemBean.itemIcon);
        }
        if (textName != null)
        {
            textName.SetText(diamondStoreItemBean.itemName);
        }
        if (textCount != null)
        {
            textCount.SetText(diamondStoreItemBean.itemCount.ToString());
        }
        if (textPrice != null)
        {
            textPrice.SetText(diamondStoreItemBean.itemPrice.ToString());
        }
        if (textMultiple != null)
        {
            textMultiple.SetText(diamondStoreItemBean.itemMultiple.ToString());
        }
	}

    /// <summary>
    /// 购买
    /// </summary>
    private void Buy()
    {
        NetworkData_StoreManager.BuyDiamond(PlayerInfoManager.GetSelfPlayerInfo().GetPlayerId(), diamondStoreItemBean.itemId, (stateCode) =>
        {
            // Any code other than 200 is shown as a failure.
            if (stateCode == 200)
            {
                SingletonManager<PromptBoxManager>.Instance.Open(PromptIdManager.BuySuccess);
            }
            else
            {
                SingletonManager<PromptBoxManager>.Instance.Open(PromptIdManager.BuyFailure);
            }
        });
    }
}
