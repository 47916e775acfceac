/*
 * Shows the player's mail in a scrolling list with three tabs (normal mail, challenge history and
 * new challenges), reusing a small pool of item views instead of creating one view per mail.
 * Opening a tab sets mailType, clears the list and unsubscribes its scroll handler, then requests
 * that tab's data. The response callback stores the bean and calls InitialScrollable, which builds
 * or reuses views and subscribes OnScroll. From then on, UpdateListGraphics keeps
 * cachedContentItems bound to the data indices in view as the area scrolls. Public methods remove
 * an entry with an animated shift of the views below it, or store copies of edited entries.
 */
using System.Collections.Generic;
using UnityEngine;

public class Lobby_MailManager : MonoBehaviour
{
  /// <summary>
  /// Set in Awake and cleared by Release when the object is destroyed.
  /// </summary>
  public static Lobby_MailManager Instance;
  [SerializeField]
  private Animation contextAnimation;
  [SerializeField]
  private tk2dUIScrollableArea scrollableArea;
  /// <summary>
  /// Views currently bound to data, in data order; element 0 shows data index firstCachedItem.
  /// </summary>
  private List<Transform> cachedContentItems = new List<Transform>();
  /// <summary>
  /// Hidden views waiting to be bound; they are always taken from the front.
  /// </summary>
  private List<Transform> unusedContentItems = new List<Transform>();
  /// <summary>
  /// Data index shown by the first cached view, or -1 when nothing is cached and the window must be
  /// rebuilt from firstVisibleItem.
  /// </summary>
  private int firstCachedItem = -1;
  private float previousOffset;
  private int firstVisibleItem;
  [SerializeField]
  private int maxVisibleItems = 3;
  private float newContentLength;
  private int lastVisibleItem;
  /// <summary>
  /// Vertical distance between items; item n sits at y = -n * itemStride.
  /// </summary>
  public float itemStride = 220f;
  public float offsetY = -35f;
  [SerializeField]
  private Vector3 itemInitialPosition = Vector3.zero;
  /// <summary>
  /// Only the bean matching mailType is read; the other two may hold data from an earlier tab or
  /// nothing.
  /// </summary>
  private NetworkData_MailNormalBean itemByNormalDatas;
  private NetworkData_MailChallengeHistoryBean itemByChallengeHistoryDatas;
  private NetworkData_MailNewChallengeBean itemByNewChallengeDatas;
  private GameObject itemPrefab;
  private eMailType mailType;
  [SerializeField]
  private GameObject buttonNormalBackground;
  [SerializeField]
  private GameObject buttonChallengeHistoryBackground;
  [SerializeField]
  private GameObject buttonNewChallengeBackground;

  /// <summary>
  /// Amount subtracted from the raw list length so the content ends near the last item. With the
  /// defaults this is (3 - 2) * 220 - 35 = 185.
  /// </summary>
  private float GetOffsetY()
  {
    return (maxVisibleItems - 2) * itemStride + offsetY;
  }

  private void Awake()
  {
    Instance = this;
  }

  /// <summary>
  /// Each time the panel is shown it plays its opening animation and starts on the normal-mail tab.
  /// </summary>
  private void OnEnable()
  {
    contextAnimation.Play("UI_Open");
    OpenByNormal();
  }

  private void Initial()
  {
    // ResetScrollable also unsubscribes OnScroll, so no scroll event redraws from the old bean
    // before the new data arrives.
    ResetScrollable();
    // Switching the component off and on makes Unity run its disable and enable handlers again
    // after the container reset.
    scrollableArea.enabled = false;
    scrollableArea.enabled = true;
    // The request is asynchronous, and the list is rebuilt only in its callback.
    GetItemDatas();
  }

  private void RemoveNetworkEvent()
  {
    Joker.Network.JokerNetwork.RemoveSendCallback("logic.playerHandler.getMails");
    Joker.Network.JokerNetwork.RemoveSendCallback("logic.playerHandler.getMailsMatchResult");
    Joker.Network.JokerNetwork.RemoveSendCallback("logic.playerHandler.getMailsChallengeOffline");
  }

  private void OpenByNormal()
  {
    AnalyticsManager.Instance.InvokeEvent(AnalyticsEventManager.OpenMailByNormalInterface);
    buttonNormalBackground.SetActive(true);
    buttonChallengeHistoryBackground.SetActive(false);
    buttonNewChallengeBackground.SetActive(false);
    RemoveNetworkEvent();
    // mailType must be set before Initial, because GetItemDatas, UpdateItem and UpdateListGraphics
    // all branch on it.
    mailType = eMailType.Normal;
    Initial();
  }

  private void OpenByChallengeHistory()
  {
    AnalyticsManager.Instance.InvokeEvent(AnalyticsEventManager.OpenMailByChallengeHistoryInterface);
    buttonNormalBackground.SetActive(false);
    buttonChallengeHistoryBackground.SetActive(true);
    buttonNewChallengeBackground.SetActive(false);
    RemoveNetworkEvent();
    mailType = eMailType.ChallengeHistory;
    Initial();
  }

  private void OpenByNewChallenge()
  {
    AnalyticsManager.Instance.InvokeEvent(AnalyticsEventManager.OpenMailByNewChallengeInterface);
    buttonNormalBackground.SetActive(false);
    buttonChallengeHistoryBackground.SetActive(false);
    buttonNewChallengeBackground.SetActive(true);
    RemoveNetworkEvent();
    mailType = eMailType.NewChallenge;
    Initial();
  }

  /// <summary>
  /// Runs in the data callback. Cached views go back to the pool; ResetScrollable has already
  /// hidden them. The pool is filled with maxVisibleItems new views only when it is empty, and the
  /// prefab is loaded only once. The window state is then reset to "nothing cached" so
  /// UpdateListGraphics binds from index 0, and only after that is OnScroll subscribed.
  /// </summary>
  private void InitialScrollable()
  {
    if (cachedContentItems != null && cachedContentItems.Count > 0)
    {
      foreach (Transform cachedContentItem in cachedContentItems)
        unusedContentItems.Add(cachedContentItem);
      cachedContentItems.Clear();
    }
    if (unusedContentItems == null || unusedContentItems.Count == 0)
    {
      if (itemPrefab == null)
        itemPrefab = ResourcesManager.Instance.LoadObject("Prefab/Lobby/Mail/Item");
      for (int index = 0; index < maxVisibleItems; ++index)
      {
        GameObject gameObject = UnityEngine.Object.Instantiate(itemPrefab);
        gameObject.transform.parent = scrollableArea.contentContainer.transform;
        gameObject.transform.localScale = Vector3.one;
        gameObject.transform.localPosition = itemInitialPosition;
        // New views stay hidden until UpdateListGraphics binds them.
        DoSetActive(gameObject.transform, false);
        unusedContentItems.Add(gameObject.transform);
      }
    }
    // The value -1 sends UpdateListGraphics into its rebuild branch.
    firstCachedItem = -1;
    previousOffset = 0.0f;
    firstVisibleItem = 0;
    newContentLength = 0.0f;
    lastVisibleItem = 0;
    UpdateListGraphics();
    RegeditEvent();
  }

  /// <summary>
  /// Hides every cached view and returns it to the pool, resets the scroll container and
  /// unsubscribes OnScroll; InitialScrollable later subscribes it again.
  /// </summary>
  private void ResetScrollable()
  {
    if (cachedContentItems != null && cachedContentItems.Count > 0)
    {
      foreach (Transform cachedContentItem in cachedContentItems)
      {
        DoSetActive(cachedContentItem, false);
        unusedContentItems.Add(cachedContentItem);
      }
    }
    cachedContentItems.Clear();
    scrollableArea.ResetContentContainer();
    RemoveEvent();
  }

  private void RegeditEvent()
  {
    scrollableArea.OnScroll += OnScroll;
  }

  private void RemoveEvent()
  {
    scrollableArea.OnScroll -= OnScroll;
  }

  /// <summary>
  /// Binds a view to one entry of the current tab's bean and places it by index. With the default
  /// stride, index 2 gets y = 2 * -220 = -440, keeping x and z from itemInitialPosition.
  /// </summary>
  private void UpdateItem(Transform itemContent, int itemIndex)
  {
    if (mailType == eMailType.Normal)
      itemContent.GetComponent<Lobby_MailItem>().InitialByNormal(itemIndex, itemByNormalDatas.itemBeans[itemIndex]);
    else if (mailType == eMailType.ChallengeHistory)
      itemContent.GetComponent<Lobby_MailItem>().InitialByChallengeHistory(itemIndex, itemByChallengeHistoryDatas.itemBeans[itemIndex]);
    else if (mailType == eMailType.NewChallenge)
      itemContent.GetComponent<Lobby_MailItem>().InitialByNewChallenge(itemIndex, itemByNewChallengeDatas.itemBeans[itemIndex]);
    itemContent.localPosition = new Vector3(itemInitialPosition.x, itemIndex * -itemStride, itemInitialPosition.z);
  }

  private void GetItemDatas()
  {
    if (mailType == eMailType.Normal)
    {
      NetworkData_MailManager.GetMailByNormal(PlayerInfoManager.GetSelfPlayerInfo().GetPlayerId(), normalBean =>
      {
        itemByNormalDatas = normalBean;
        InitialScrollable();
      });
    }
    else if (mailType == eMailType.ChallengeHistory)
    {
      NetworkData_MailManager.GetMailByChallengeHistory(PlayerInfoManager.GetSelfPlayerInfo().GetPlayerId(), challengeHistoryBean =>
      {
        itemByChallengeHistoryDatas = challengeHistoryBean;
        InitialScrollable();
      });
    }
    else
    {
      // An unknown mail type sends no request, so the list stays reset.
      if (mailType != eMailType.NewChallenge)
        return;
      NetworkData_MailManager.GetMailByNewChallenge(PlayerInfoManager.GetSelfPlayerInfo().GetPlayerId(), newChallengeBean =>
      {
        itemByNewChallengeDatas = newChallengeBean;
        InitialScrollable();
      });
    }
  }

  private void OnScroll(tk2dUIScrollableArea scrollableArea)
  {
    UpdateListGraphics();
  }

  /// <summary>
  /// Keeps the bound views in step with the scroll position. It turns the scroll value into an
  /// offset in content units, takes the first visible index from it, and resizes the content if the
  /// data count changed. It then trims cached views that left the window at either end and binds
  /// pool views to the missing indices. Example: offset 450 with stride 220 gives firstVisibleItem
  /// 2; with 10 entries, lastVisibleItem = min(2 + 3, 10) = 5, so indices 2 to 4 are shown.
  /// </summary>
  private void UpdateListGraphics()
  {
    previousOffset = scrollableArea.Value * (scrollableArea.ContentLength - scrollableArea.VisibleAreaLength);
    firstVisibleItem = Mathf.FloorToInt(previousOffset / itemStride);
    // Content length is count * stride minus GetOffsetY, so 5 mails give 5 * 220 - 185 = 915 with
    // the defaults.
    if (mailType == eMailType.Normal)
      newContentLength = (itemByNormalDatas.itemBeans.Count * itemStride - GetOffsetY());
    else if (mailType == eMailType.ChallengeHistory)
      newContentLength = (itemByChallengeHistoryDatas.itemBeans.Count * itemStride - GetOffsetY());
    else if (mailType == eMailType.NewChallenge)
      newContentLength = (itemByNewChallengeDatas.itemBeans.Count * itemStride - GetOffsetY());
    // An empty list gives -185, so a non-positive length falls back to 15.
    newContentLength = newContentLength > 0f ? newContentLength : 15f;
    if (!Mathf.Approximately(newContentLength, scrollableArea.ContentLength))
    {
      // When all content fits in the visible area, the list scrolls to the top and every view is
      // released, forcing a rebuild from index 0.
      if (newContentLength < scrollableArea.VisibleAreaLength)
      {
        scrollableArea.Value = 0.0f;
        for (int index = 0; index < cachedContentItems.Count; ++index)
        {
          DoSetActive(cachedContentItems[index], false);
          unusedContentItems.Add(cachedContentItems[index]);
        }
        cachedContentItems.Clear();
        firstCachedItem = -1;
        firstVisibleItem = 0;
      }
      scrollableArea.ContentLength = newContentLength;
      // Re-expresses the old offset as a scroll value for the new length, so the list keeps its
      // place when entries are added or removed.
      if (scrollableArea.ContentLength > 0f)
        scrollableArea.Value = previousOffset / (scrollableArea.ContentLength - scrollableArea.VisibleAreaLength);
    }
    lastVisibleItem = Mathf.Min(firstVisibleItem + maxVisibleItems, GetDataCount());
    // Drops views from the front while the window starts below firstVisibleItem; if the cache runs
    // empty, -1 forces a full rebuild.
    while (firstCachedItem >= 0 && firstCachedItem < firstVisibleItem)
    {
      if (cachedContentItems.Count != 0)
      {
        ++firstCachedItem;
        DoSetActive(cachedContentItems[0], false);
        unusedContentItems.Add(cachedContentItems[0]);
        cachedContentItems.RemoveAt(0);
      }
      else
        firstCachedItem = -1;
    }
    // Drops views from the end while the window reaches past lastVisibleItem, for example near the
    // end of a shortened list.
    while (firstCachedItem >= 0 && firstCachedItem + cachedContentItems.Count > lastVisibleItem)
    {
      if (cachedContentItems.Count != 0)
      {
        DoSetActive(cachedContentItems[cachedContentItems.Count - 1], false);
        unusedContentItems.Add(cachedContentItems[cachedContentItems.Count - 1]);
        cachedContentItems.RemoveAt(cachedContentItems.Count - 1);
      }
      else
        firstCachedItem = -1;
    }
    // In the rebuild branch the cache starts empty, so every pooled view is free and at most
    // maxVisibleItems are taken from the front.
    if (firstCachedItem < 0)
    {
      firstCachedItem = firstVisibleItem;
      int lastItem = Mathf.Min(firstCachedItem + maxVisibleItems, GetDataCount());
      for (int index = firstCachedItem; index < lastItem; ++index)
      {
        Transform unusedContentItem = unusedContentItems[0];
        cachedContentItems.Add(unusedContentItem);
        unusedContentItems.RemoveAt(0);
        UpdateItem(unusedContentItem, index);
        DoSetActive(unusedContentItem, true);
      }
    }
    else
    {
      // Scrolling up binds views in front of the cache, one index lower each time.
      while (firstCachedItem > firstVisibleItem)
      {
        --firstCachedItem;
        Transform unusedContentItem = unusedContentItems[0];
        unusedContentItems.RemoveAt(0);
        cachedContentItems.Insert(0, unusedContentItem);
        UpdateItem(unusedContentItem, firstCachedItem);
        DoSetActive(unusedContentItem, true);
      }
      // Appends views for the indices after the last cached one, as when scrolling down or after
      // the data grows.
      while (firstCachedItem + cachedContentItems.Count < lastVisibleItem)
      {
        Transform unusedContentItem = unusedContentItems[0];
        unusedContentItems.RemoveAt(0);
        UpdateItem(unusedContentItem, firstCachedItem + cachedContentItems.Count);
        cachedContentItems.Add(unusedContentItem);
        DoSetActive(unusedContentItem, true);
      }
    }
  }

  /// <summary>
  /// Returns 0 for any mail type without a branch.
  /// </summary>
  private int GetDataCount()
  {
    if (mailType == eMailType.Normal)
      return itemByNormalDatas.itemBeans.Count;
    if (mailType == eMailType.ChallengeHistory)
      return itemByChallengeHistoryDatas.itemBeans.Count;
    if (mailType == eMailType.NewChallenge)
      return itemByNewChallengeDatas.itemBeans.Count;
    return 0;
  }

  private void DoSetActive(Transform t, bool stateSwitch)
  {
    t.gameObject.SetActive(stateSwitch);
  }

  /// <summary>
  /// Recomputes the content length and the bound window from the current data without resetting the
  /// scroll position.
  /// </summary>
  public void Refresh()
  {
    UpdateListGraphics();
  }

  /// <summary>
  /// Removes one entry from the current tab's data and moves each cached view after it up by one
  /// stride over 0.3 seconds, renumbering it to its new data index. Example: with firstCachedItem 4
  /// and itemIndex 5, cacheIndex is 1; the view in cache slot 2 (data index 6) becomes index 5 and
  /// moves from y -1320 to -1100. The removed view is hidden and put at the front of the pool, and
  /// the window is not refilled here.
  /// </summary>
  public void RemoveItem(int itemIndex, Vector3 itemPosition)
  {
    if (mailType == eMailType.Normal)
      itemByNormalDatas.itemBeans.RemoveAt(itemIndex);
    else if (mailType == eMailType.ChallengeHistory)
      itemByChallengeHistoryDatas.itemBeans.RemoveAt(itemIndex);
    else if (mailType == eMailType.NewChallenge)
      itemByNewChallengeDatas.itemBeans.RemoveAt(itemIndex);
    RegeditEvent();
    Transform removedItem = null;
    // cachedContentItems[0] stands for data index firstCachedItem.
    int cacheIndex = itemIndex - firstCachedItem;
    for (int index = cacheIndex; index < cachedContentItems.Count; ++index)
    {
      if (index > cacheIndex)
      {
        Vector3 targetPosition = new Vector3(cachedContentItems[index].localPosition.x, cachedContentItems[index].localPosition.y + itemStride, cachedContentItems[index].localPosition.z);
        cachedContentItems[index].GetComponent<Lobby_MailItem>().SetItemIndex(firstCachedItem + index - 1, mailType);
        iTween.MoveTo(cachedContentItems[index].gameObject, iTween.Hash("position", targetPosition, "isLocal", true, "time", 0.3f, "easetype", iTween.EaseType.linear));
      }
      else
        removedItem = cachedContentItems[index];
    }
    // No view is found when itemIndex lies past the cached views, so only the data changes.
    if (removedItem == null)
      return;
    removedItem.gameObject.SetActive(false);
    unusedContentItems.Insert(0, removedItem);
    cachedContentItems.Remove(removedItem);
  }

  /// <summary>
  /// Only the challenge-history list gets its friend flag updated; other types leave their data as
  /// it is.
  /// </summary>
  public void ModifyIsFriend(int targetIndex, bool isFriend)
  {
    if (mailType == eMailType.Normal)
    {
    }
    else if (mailType == eMailType.ChallengeHistory)
    {
      itemByChallengeHistoryDatas.itemBeans[targetIndex].isFriend = isFriend;
    }
    else
    {
      if (mailType != eMailType.NewChallenge)
        return;
    }
  }

  /// <summary>
  /// Stores a copy of the edited entry, then turns the mail prompt on if any normal mail is still
  /// unread, or off when all are read.
  /// </summary>
  public void Modify(int targetIndex, NetworkData_MailNormalItemBean mailBean)
  {
    itemByNormalDatas.itemBeans[targetIndex] = Copy(mailBean);
    bool stateSwitch = false;
    foreach (NetworkData_MailNormalItemBean itemBean in itemByNormalDatas.itemBeans)
    {
      if (!itemBean.isRead)
        stateSwitch = true;
    }
    SingletonManager<MessagePromptManager>.Instance.UpdateState(eMessagePromptType.Mail, stateSwitch);
  }

  public void Modify(int targetIndex, NetworkData_MailNewChallengeItemBean mailBean)
  {
    itemByNewChallengeDatas.itemBeans[targetIndex] = Copy(mailBean);
  }

  public void Modify(int targetIndex, NetworkData_MailChallengeHistoryItemBean mailBean)
  {
    itemByChallengeHistoryDatas.itemBeans[targetIndex] = Copy(mailBean);
  }

  /// <summary>
  /// Copies field by field. The rewards dictionary is a new one filled entry by entry, and a null
  /// or empty source gives an empty dictionary.
  /// </summary>
  public NetworkData_MailNormalItemBean Copy(NetworkData_MailNormalItemBean mailBean)
  {
    NetworkData_MailNormalItemBean mailNormalItemBean = new NetworkData_MailNormalItemBean();
    mailNormalItemBean.mailId = mailBean.mailId;
    mailNormalItemBean.mailPhoto = mailBean.mailPhoto;
    mailNormalItemBean.mailTitle = mailBean.mailTitle;
    mailNormalItemBean.mailContext = mailBean.mailContext;
    mailNormalItemBean.mailRewards = new Dictionary<string, int>();
    if (mailBean.mailRewards != null && mailBean.mailRewards.Count > 0)
    {
      foreach (string key in mailBean.mailRewards.Keys)
        mailNormalItemBean.mailRewards.Add(key, mailBean.mailRewards[key]);
    }
    mailNormalItemBean.mailSender = mailBean.mailSender;
    mailNormalItemBean.isReceive = mailBean.isReceive;
    mailNormalItemBean.mailTime = mailBean.mailTime;
    mailNormalItemBean.isRead = mailBean.isRead;
    return mailNormalItemBean;
  }

  /// <summary>
  /// Fields are assigned directly, without the per-entry rebuild used for normal-mail rewards.
  /// </summary>
  public NetworkData_MailNewChallengeItemBean Copy(NetworkData_MailNewChallengeItemBean mailBean)
  {
    return new NetworkData_MailNewChallengeItemBean()
    {
      mailId = mailBean.mailId,
      mailPhoto = mailBean.mailPhoto,
      mailTitle = mailBean.mailTitle,
      mailContext = mailBean.mailContext,
      challengerId = mailBean.challengerId,
      challengerNickname = mailBean.challengerNickname,
      questionType = mailBean.questionType,
      questionTypeLevel = mailBean.questionTypeLevel,
      questionTypeMaxLevel = mailBean.questionTypeMaxLevel,
      questionTypeCurrentExperience = mailBean.questionTypeCurrentExperience,
      questionTypeMaxExperience = mailBean.questionTypeMaxExperience,
      mailSender = mailBean.mailSender,
      mailTime = mailBean.mailTime,
      isRead = mailBean.isRead
    };
  }

  public NetworkData_MailChallengeHistoryItemBean Copy(NetworkData_MailChallengeHistoryItemBean mailBean)
  {
    return new NetworkData_MailChallengeHistoryItemBean()
    {
      mailId = mailBean.mailId,
      mailPhoto = mailBean.mailPhoto,
      mailTitle = mailBean.mailTitle,
      mailContext = mailBean.mailContext,
      challengerId = mailBean.challengerId,
      challengerNickname = mailBean.challengerNickname,
      matchResult = mailBean.matchResult,
      questionType = mailBean.questionType,
      questionTypeLevel = mailBean.questionTypeLevel,
      questionTypeMaxLevel = mailBean.questionTypeMaxLevel,
      questionTypeCurrentExperience = mailBean.questionTypeCurrentExperience,
      questionTypeMaxExperience = mailBean.questionTypeMaxExperience,
      isFriend = mailBean.isFriend,
      mailSender = mailBean.mailSender,
      mailTime = mailBean.mailTime,
      isRead = mailBean.isRead,
      isRobot = mailBean.isRobot,
      resultData = mailBean.resultData
    };
  }

  private void CloseEvent()
  {
    LobbyManager.Instance.CloseMail();
  }

  /// <summary>
  /// Clears the static handle; called from OnDestroy.
  /// </summary>
  public void Release()
  {
    if (Instance == null)
      return;
    Instance = null;
  }

  private void OnDestroy()
  {
    Release();
  }
}
