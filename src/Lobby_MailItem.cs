/*
 * Drives one mail list row that holds three child views, one per mail kind. Each InitialBy method
 * fills its own view with the index and bean, then activates only that view and hides the other
 * two, so a row reused for a different kind shows a single layout. SetItemIndex only renumbers the
 * view for the given type and leaves visibility untouched.
 */
using UnityEngine;

/// <summary>
/// 主界面邮箱Item管理器
/// </summary>
public class Lobby_MailItem : MonoBehaviour
{
    [SerializeField]
    private Lobby_MailItem_Normal itemNormal;
    [SerializeField]
    private Lobby_MailItem_ChallengeHistory itemChallengeHistory;
    [SerializeField]
    private Lobby_MailItem_NewChallenge newChallenge;

    public void InitialByNormal(int itemIndex, NetworkData_MailNormalItemBean mailBean)
    {
        itemNormal.Initial(itemIndex, mailBean);
        itemNormal.gameObject.SetActive(true);
        itemChallengeHistory.gameObject.SetActive(false);
        newChallenge.gameObject.SetActive(false);
    }

    public void InitialByChallengeHistory(int itemIndex, NetworkData_MailChallengeHistoryItemBean mailBean)
    {
        itemChallengeHistory.Initial(itemIndex, mailBean);
        itemNormal.gameObject.SetActive(false);
        itemChallengeHistory.gameObject.SetActive(true);
        newChallenge.gameObject.SetActive(false);
    }

    public void InitialByNewChallenge(int itemIndex, NetworkData_MailNewChallengeItemBean mailBean)
    {
        newChallenge.Initial(itemIndex, mailBean);
        itemNormal.gameObject.SetActive(false);
        itemChallengeHistory.gameObject.SetActive(false);
        newChallenge.gameObject.SetActive(true);
    }

    /// <summary>
    /// The type should match the view currently shown; otherwise a hidden view is the one
    /// renumbered.
    /// </summary>
    public void SetItemIndex(int itemIndex, eMailType mailType)
    {
        switch (mailType)
        {
            case eMailType.Normal:
                itemNormal.SetItemIndex(itemIndex);
                break;
            case eMailType.ChallengeHistory:
                itemChallengeHistory.SetItemIndex(itemIndex);
                break;
            case eMailType.NewChallenge:
                newChallenge.SetItemIndex(itemIndex);
                break;
            // An unrecognised mail type changes nothing.
            default:
                break;
        }
    }
}
