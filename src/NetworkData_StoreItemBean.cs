using UnityEngine;

/// <summary>
/// One store offer, used for diamond, coin and stamina items alike.
/// </summary>
public class NetworkData_StoreItemBean
{
    /// <summary>
    /// 商店物品Id
    /// </summary>
    public string itemId;
    /// <summary>
    /// 商店物品图片
    /// </summary>
    public string itemIcon;
    /// <summary>
    /// 商店物品名称
    /// </summary>
    public string itemName;
    /// <summary>
    /// 商店物品数量
    /// </summary>
    public int itemCount;
    /// <summary>
    /// 商店物品价格
    /// </summary>
    public float itemPrice;
    /// <summary>
    /// 商店物品倍数
    /// </summary>
    public int itemMultiple;

    /// <summary>
    /// 实例化商店物品
    /// </summary>
    public NetworkData_StoreItemBean(string itemId, string itemIcon, string itemName, int itemCount, float itemPrice, int itemMultiple)
    {
        this.itemId = itemId;
        this.itemIcon = itemIcon;
        this.itemName = itemName;
        this.itemCount = itemCount;
        this.itemPrice = itemPrice;
        this.itemMultiple = itemMultiple;
    }
}
