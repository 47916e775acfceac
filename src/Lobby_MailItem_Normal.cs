/*
 * Shows one general mail row with its sender, text, time, reward icons and a claim button. Initial
 * fills one reward slot per reward entry, hides the rest and shows the claim button until the
 * rewards are received. ReceiveEvent claims by mail id; on 200 it marks the bean received and read
 * and writes it back through Lobby_MailManager.Modify.
 */
using UnityEngine;

/// <summary>
/// 好友赠送通用的邮件文言
/// </summary>
public class Lobby_MailItem_Normal : MonoBehaviour
{

    #region  UI Widget
    [SerializeField]
    private tk2dBaseSprite playerPhoto;
    [SerializeField]
    private tk2dDynamicText textContext;
    [SerializeField]
    private tk2dDynamicText textTime;
    [SerializeField]
    private tk2dDynamicText textSender;
    [SerializeField]
    private Lobby_MailItem_Reward[] itemRewards;
    [SerializeField]
    private GameObject buttonReceive;
    [SerializeField]
    private tk2dDynamicText textPrompt;
    [SerializeField]
    private tk2dBaseSprite itemBackground;
    #endregion

    private int itemIndex;
    private NetworkData_MailNormalItemBean mailBean;

    public void SetItemIndex(int itemIndex)
    {
        this.itemIndex = itemIndex;
    }

    public void Initial(int itemIndex, NetworkData_MailNormalItemBean mailBean)
    {
        this.itemIndex = itemIndex;
        this.mailBean = mailBean;
        playerPhoto.SetSprite(mailBean.mailPhoto);
        textContext.SetText(mailBean.mailContext);

        // index counts the filled slots, so the number of rewards must not be more than
        // itemRewards.Length.
        int index = 0;
        if (mailBean.mailRewards != null && mailBean.mailRewards.Count > 0)
        {
            foreach (string key in mailBean.mailRewards.Keys)
            {
                itemRewards[index].gameObject.SetActive(true);
                itemRewards[index].Initial(key, LocalData_ArticleManager.GetArticle(key).articleImage, mailBean.mailRewards[key]);
                index++;
            }
        }


        // Slots from index onward are hidden so a reused row shows no stale icons: 2 rewards in 4
        // slots hide slots 2 and 3.
        for (int i = index; i < itemRewards.Length; i++)
        {
            itemRewards[i].gameObject.SetActive(false);
        }

        // The received label shows only when the mail has rewards and they were already claimed.
        if (mailBean.mailRewards != null && mailBean.mailRewards.Count > 0)
        {
            textPrompt.gameObject.SetActive(mailBean.isReceive);
        }
        else
        {
            textPrompt.gameObject.SetActive(false);
        }

        string sender = mailBean.mailSender;
        // mailSender must not be null. Names over four characters are cut to the first four
        // followed by "...", so a six-character name shows four characters.
        if (sender.Length > 4)
        {
            sender = sender.Substring(0, 4) + "...";
        }

        textSender.SetText(sender);
        buttonReceive.SetActive(!mailBean.isReceive);
        textTime.SetText(mailBean.mailTime);

        // Same alternating stripe as the other mail rows.
        if (itemIndex % 2 == 0)
        {
            itemBackground.color = UnityEngine.Color.white;
            itemBackground.transform.localScale = UnityEngine.Vector2.one;
        }
        else
        {
            itemBackground.color = new UnityEngine.Color(1, 1, 1, 180f / 255f);
            itemBackground.transform.localScale = new UnityEngine.Vector2(-1, 1);
        }
    }

    /// <summary>
    /// 领取奖励按钮事件
    /// </summary>
    private void ReceiveEvent()
    {
        LoadingManager.Instance.Open();
        NetworkData_MailManager.Receive(PlayerInfoManager.GetSelfPlayerInfo().GetPlayerId(), mailBean.mailId, (int stateCode) =>
        {
            LoadingManager.Instance.Close();
            // On 200 the button gives way to the received label, isRead follows isReceive and
            // becomes true, and the success prompt gets the reward map.
            if (stateCode == 200)
            {
                buttonReceive.SetActive(false);
                textPrompt.gameObject.SetActive(true);

                mailBean.isReceive = true;
                mailBean.isRead = mailBean.isReceive;
                Lobby_MailManager.Instance.Modify(itemIndex, mailBean);
                //领取物品成功
                SingletonManager<PromptBoxManager>.Instance.Open(PromptIdManager.MailReceiveSuccess, mailBean.mailRewards);
            }
            else
            {
                //领取物品失败
                SingletonManager<PromptBoxManager>.Instance.Open(PromptIdManager.MailReceiveFailure);
            }
        });
    }

}
