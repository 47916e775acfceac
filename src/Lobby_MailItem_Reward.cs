/*
 * Shows one reward slot: the icon sprite by name and the count as "X" followed by the number,
 * keeping the item id.
 */
using UnityEngine;

/// <summary>
/// 通用物品奖励显示
/// </summary>
public class Lobby_MailItem_Reward : MonoBehaviour
{

    private string itemId;

    #region  UI Widget
    [SerializeField]
    private tk2dBaseSprite itemIcon;
    [SerializeField]
    private tk2dDynamicText textCount;
    #endregion

    public void Initial(string itemId, string iconName, int itemCount)
    {
        this.itemId = itemId;
        itemIcon.SetSprite(iconName);
        textCount.SetText("X" + itemCount.ToString());
    }

}
