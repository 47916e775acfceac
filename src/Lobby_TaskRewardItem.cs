/*
 * Fills one reward entry from a sprite name and a count; for example, a count of 3 shows "3".
 */
using UnityEngine;

/// <summary>
/// 任务授予的道具信息
/// </summary>
public class Lobby_TaskRewardItem : MonoBehaviour {

    [SerializeField]
    private tk2dBaseSprite itemIcon;

    [SerializeField]
    private tk2dDynamicText textCount;

    public void Initial(string itemIndex, string iconName, int itemCount)
    {
        itemIcon.SetSprite(iconName);
        textCount.SetText(itemCount.ToString());
    }

}
