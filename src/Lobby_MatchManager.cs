/*
 * Shows the list of open matches with the same pooled-view scrolling as the mail panel, and starts
 * joining or watching a match. Each time it is enabled, it plays its opening animation, resets the
 * list, unsubscribes OnScroll and requests the matches. The callback stores the matches and calls
 * InitialScrollable, which builds the views and subscribes OnScroll; after that,
 * UpdateListGraphics rebinds views as the area scrolls. JoinEvent and WatchEvent show a loading
 * overlay, send their request and close the overlay in the reply. On status 200 they set up the
 * battle state and load the matching scene.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class Lobby_MatchManager : MonoBehaviour
{
  public static Lobby_MatchManager Instance;
  [SerializeField]
  private Animation contextAnimation;
  [SerializeField]
  private tk2dUIScrollableArea scrollableArea;
  /// <summary>
  /// Views bound to data, in order; element 0 shows index firstCachedItem, which is -1 when nothing
  /// is cached.
  /// </summary>
  private List<Transform> cachedContentItems = new List<Transform>();
  private List<Transform> unusedContentItems = new List<Transform>();
  private int firstCachedItem = -1;
  private float previousOffset;
  private int firstVisibleItem;
  [SerializeField]
  private int maxVisibleItems = 3;
  private float newContentLength;
  private int lastVisibleItem;
  public float itemStride = 220f;
  public float offsetY = -35f;
  private NetworkData_MatchBean itemDatas;
  private GameObject itemPrefab;

  /// <summary>
  /// With the defaults, 185 is subtracted from count * stride, so 4 matches give 880 - 185 = 695.
  /// </summary>
  private float GetOffsetY()
  {
    return (maxVisibleItems - 2) * itemStride + offsetY;
  }

  private void Awake()
  {
    Instance = this;
  }

  private void OnEnable()
  {
    Initial();
  }

  private void Initial()
  {
    contextAnimation.Play("UI_Open");
    // ResetScrollable unsubscribes OnScroll, so no scroll redraws from the previous data while the
    // request is pending.
    ResetScrollable();
    scrollableArea.enabled = false;
    scrollableArea.enabled = true;
    GetItemDatas();
  }

  /// <summary>
  /// Returns cached views to the pool and fills the pool with maxVisibleItems views only if it is
  /// empty. It then resets the window to "nothing cached" and draws from index 0 before subscribing
  /// OnScroll.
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
      itemPrefab = itemPrefab != null ? itemPrefab : ResourcesManager.Instance.LoadObject("Prefab/Lobby/Match/Item");
      for (int index = 0; index < maxVisibleItems; ++index)
      {
        GameObject gameObject = UnityEngine.Object.Instantiate(itemPrefab);
        gameObject.transform.parent = scrollableArea.contentContainer.transform;
        gameObject.transform.localScale = Vector3.one;
        // The assigned Vector2 converts to a Vector3 with z = 0.
        gameObject.transform.localPosition = Vector2.zero;
        DoSetActive(gameObject.transform, false);
        unusedContentItems.Add(gameObject.transform);
      }
    }
    firstCachedItem = -1;
    previousOffset = 0.0f;
    firstVisibleItem = 0;
    newContentLength = 0.0f;
    lastVisibleItem = 0;
    UpdateListGraphics();
    RegeditEvent();
  }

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
  /// Binds a view to one match and places it at y = -index * stride, so index 3 sits at -660.
  /// </summary>
  private void UpdateItem(Transform itemContent, int itemIndex)
  {
    itemContent.GetComponent<Lobby_MatchItem>().Initial(itemDatas.itemBeans[itemIndex]);
    itemContent.localPosition = new Vector3(0.0f, itemIndex * -itemStride, 0.0f);
  }

  /// <summary>
  /// The request is asynchronous, and the list is rebuilt only when the reply arrives.
  /// </summary>
  private void GetItemDatas()
  {
    NetworkData_MatchManager.GetMatchs(PlayerInfoManager.GetSelfPlayerInfo().GetPlayerId(), itemDatas =>
    {
      this.itemDatas = itemDatas;
      InitialScrollable();
    });
  }

  private void OnScroll(tk2dUIScrollableArea scrollableArea)
  {
    UpdateListGraphics();
  }

  /// <summary>
  /// Turns the scroll value into a content offset and derives the first visible index from it. If
  /// the match count changed, it resizes the content while keeping the same offset. It then trims
  /// cached views that left the window at either end and binds pool views to the indices now in
  /// view. Offset 500 gives index 2 and, with 4 matches, lastVisibleItem = min(5, 4) = 4.
  /// </summary>
  private void UpdateListGraphics()
  {
    previousOffset = scrollableArea.Value * (scrollableArea.ContentLength - scrollableArea.VisibleAreaLength);
    firstVisibleItem = Mathf.FloorToInt(previousOffset / itemStride);
    newContentLength = (itemDatas.itemBeans.Count * itemStride - GetOffsetY());
    // An empty list gives -185, so the length falls back to 15.
    newContentLength = newContentLength > 0f ? newContentLength : 15f;
    if (!Mathf.Approximately(newContentLength, scrollableArea.ContentLength))
    {
      // Content shorter than the view scrolls to the top and releases every view for a rebuild
      // from index 0.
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
      if (scrollableArea.ContentLength > 0f)
        scrollableArea.Value = previousOffset / (scrollableArea.ContentLength - scrollableArea.VisibleAreaLength);
    }
    lastVisibleItem = Mathf.Min(firstVisibleItem + maxVisibleItems, itemDatas.itemBeans.Count);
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
    // With an empty cache every view is in the pool, so up to maxVisibleItems are taken from its
    // front.
    if (firstCachedItem < 0)
    {
      firstCachedItem = firstVisibleItem;
      int lastItem = Mathf.Min(firstCachedItem + maxVisibleItems, itemDatas.itemBeans.Count);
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
      // Fills upward first, then downward, so the cached indices stay contiguous.
      while (firstCachedItem > firstVisibleItem)
      {
        --firstCachedItem;
        Transform unusedContentItem = unusedContentItems[0];
        unusedContentItems.RemoveAt(0);
        cachedContentItems.Insert(0, unusedContentItem);
        UpdateItem(unusedContentItem, firstCachedItem);
        DoSetActive(unusedContentItem, true);
      }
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

  private void DoSetActive(Transform t, bool stateSwitch)
  {
    t.gameObject.SetActive(stateSwitch);
  }

  public void Refresh()
  {
    UpdateListGraphics();
  }

  /// <summary>
  /// The overlay is closed in the reply before the status is checked. On 200, matchId and
  /// questionNum are read from the reply and the battle state is set to Watch; only then is the
  /// watch scene loaded. Every other status opens the generic error prompt.
  /// </summary>
  public void WatchEvent(string matchId)
  {
    LoadingManager.Instance.Open("正在加载数据，请稍后...", true);
    NetworkData_MatchManager.Watch(matchId, PlayerInfoManager.GetSelfPlayerInfo().GetPlayerId(), (stateCode, matchResultData) =>
    {
      CloseWatch();
      if (stateCode == 200)
      {
        Battle_MatchInfo.SetMatchId(Convert.ToInt32(matchResultData["matchId"]));
        ToolManager.AnalysisPlayerInfos(matchResultData, eMatchType.Watch);
        BattleManager.Instance.SetMatchType(eMatchType.Watch);
        BattleManager.Instance.SetQuestionCount(Convert.ToInt32(matchResultData["questionNum"]));
        SceneManager.LoadScene("Scene_Watch");
      }
      else if (stateCode == 500)
        SingletonManager<PromptBoxManager>.Instance.Open(PromptIdManager.OtherError);
      else
        SingletonManager<PromptBoxManager>.Instance.Open(PromptIdManager.OtherError);
    });
  }

  /// <summary>
  /// Same flow as WatchEvent, but sends the player's role and clothing with the request and loads
  /// the battle scene in Challenge mode.
  /// </summary>
  public void JoinEvent(string matchId)
  {
    LoadingManager.Instance.Open("正在匹配对手，请稍后...", true);
    NetworkData_MatchManager.Join(matchId, PlayerInfoManager.GetSelfPlayerInfo().GetPlayerId(), PlayerInfoManager.GetSelfPlayerInfo().GetPlayerRole(), PlayerInfoManager.GetSelfPlayerInfo().GetPlayerClothe(), (stateCode, matchResultData) =>
    {
      CloseWatch();
      if (stateCode == 200)
      {
        Battle_MatchInfo.SetMatchId(Convert.ToInt32(matchResultData["matchId"]));
        ToolManager.AnalysisPlayerInfos(matchResultData, eMatchType.Challenge);
        BattleManager.Instance.SetMatchType(eMatchType.Challenge);
        BattleManager.Instance.SetQuestionCount(Convert.ToInt32(matchResultData["questionNum"]));
        SceneManager.LoadScene("Scene_Battle");
      }
      else if (stateCode == 500)
        SingletonManager<PromptBoxManager>.Instance.Open(PromptIdManager.OtherError);
      else
        SingletonManager<PromptBoxManager>.Instance.Open(PromptIdManager.OtherError);
    });
  }

  private void CloseWatch()
  {
    LoadingManager.Instance.Close();
  }

  private void CloseEvent()
  {
    LobbyManager.Instance.CloseMatch();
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
