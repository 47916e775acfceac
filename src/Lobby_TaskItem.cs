/*
 * Fills one task row from a NetworkData_TaskItemBean: name, description, progress text and bar,
 * reward slots, and either the not-completed label or the receive button.
 */
using UnityEngine;
using Joker;

public class Lobby_TaskItem : MonoBehaviour
{
    [SerializeField]
    private tk2dDynamicText textName;
    [SerializeField]
    private tk2dDynamicText textContext;
    [SerializeField]
    private tk2dDynamicText textProgress;
    [SerializeField]
    private tk2dUIProgressBar uiProgress;
    [SerializeField]
    private Lobby_TaskRewardItem[] rewardItems;
    [SerializeField]
    private GameObject textNotCompleted;
    [SerializeField]
    private GameObject buttonReceive;

    public void Initial(int itemIndex, NetworkData_TaskItemBean itemBean)
    {
        textName.SetText(itemBean.taskName);
        textContext.SetText(itemBean.taskContext);

        textProgress.SetText(itemBean.taskCompletedCount + "/" + itemBean.taskTotalCount);

        // Progress stays 0 when either count is zero, which avoids a division by zero; e.g. 3 of 5
        // gives 0.6.
        float progress = 0;
        if (itemBean.taskCompletedCount != 0 && itemBean.taskTotalCount != 0)
        {
            progress = itemBean.taskCompletedCount * 1.0f / (itemBean.taskTotalCount * 1.0f);
        }
        uiProgress.Value = progress;

        int rewardIndex = 0;
        // Each reward article fills the next slot in the dictionary's enumeration order, with its
        // image from LocalData_ArticleManager and its amount from the dictionary; the loop below
        // hides any slots left over.
        if (itemBean.taskRewards != null && itemBean.taskRewards.Count > 0)
        {
            foreach (string articleId in itemBean.taskRewards.Keys)
            {
                rewardItems[rewardIndex].gameObject.SetActive(true);
                rewardItems[rewardIndex].Initial(articleId, LocalData_ArticleManager.GetArticle(articleId).articleImage, itemBean.taskRewards[articleId]);
                ++rewardIndex;
            }
        }
        for (int i = rewardIndex; i < rewardItems.Length; i++)
        {
            rewardItems[i].gameObject.SetActive(false);
        }

        // Exactly one of these two is shown: the receive button only when the counts are equal,
        // e.g. 5/5, and the label in every other case, including 6/5.
        textNotCompleted.SetActive(itemBean.taskCompletedCount != itemBean.taskTotalCount);
        buttonReceive.SetActive(itemBean.taskCompletedCount == itemBean.taskTotalCount);
    }

    private void ReceiveEvent()
    {
        
    }
}
