/*
 * Shows a leaderboard panel with a personal tab and a company tab. Each tab's rankings come from
 * the server and are drawn in a virtually scrolled list. Opening a tab resets the list and
 * requests data. The reply callback fills the tab's summary texts and calls InitialScrollable,
 * which fills a small pool of row objects and subscribes to scroll events. On every scroll,
 * UpdateListGraphics works out which item indexes are in view and moves pooled rows in and out of
 * cachedContentItems, so only maxVisibleItems row objects are created. The rankType field picks
 * both the active tab and the bean each row reads from.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Joker;
using Joker.Network;
using Joker.JokerJson;

public class Lobby_RankManager : MonoBehaviour
{
    /// <summary>
    /// Public static handle, set in Awake and cleared in Release.
    /// </summary>
    public static Lobby_RankManager Instance;

    [SerializeField]
    private Animation contextAnimation;
    [SerializeField]
    private tk2dUIScrollableArea scrollableArea;
    /// <summary>
    /// Rows currently shown, kept in index order: entry k displays item firstCachedItem + k.
    /// </summary>
    private List<Transform> cachedContentItems = new List<Transform>();
    /// <summary>
    /// Pool of spare row objects; rows are taken from its front and returned to its end.
    /// </summary>
    private List<Transform> unusedContentItems = new List<Transform>();
    /// <summary>
    /// Index of the item shown by cachedContentItems[0], or -1 when nothing is cached and the
    /// window must be rebuilt from scratch.
    /// </summary>
    private int firstCachedItem = -1;
    [SerializeField]
    private int maxVisibleItems = 3;
    private float previousOffset = 0;
    private int firstVisibleItem = 0;
    private float newContentLength = 0;
    private int lastVisibleItem = 0;
    /// <summary>
    /// Latest server reply for each tab; UpdateItem reads rows from whichever one matches rankType.
    /// </summary>
    private NetworkData_RankPersonalBean itemDataByPersonals;
    private NetworkData_RankCompanyBean itemDataByCompanys;
    /// <summary>
    /// Filled with 0..n-1 for the loaded bean's item count; only its Count is used, to size the
    /// content and bound the window.
    /// </summary>
    private List<int> itemDatas = new List<int>();
    /// <summary>
    /// Vertical distance between rows; row i sits at y = -i * itemStride.
    /// </summary>
    public float itemStride = 220f;
    public float offsetY = -35f;
    private GameObject itemPrefab;

    [SerializeField]
    private GameObject buttonPersonalBackground;
    [SerializeField]
    private GameObject buttonCompanyBackground;

    [SerializeField]
    private GameObject personalInfoParent;
    [SerializeField]
    private tk2dDynamicText textSelfIndex;
    [SerializeField]
    private tk2dDynamicText textBestScore;

    [SerializeField]
    private GameObject companyInfoParent;
    [SerializeField]
    private tk2dDynamicText textCompanyIndex;
    [SerializeField]
    private tk2dDynamicText textCompanyPlayerCount;

    private eRankType rankType;

    /// <summary>
    /// Amount subtracted from the total row height to get the content length. With the defaults (3
    /// rows, stride 220, offsetY -35) it is 1 * 220 - 35 = 185.
    /// </summary>
    private float GetOffsetY()
    {
        return (maxVisibleItems - 2) * itemStride + offsetY;
    }

    void Awake()
    {
        Instance = this;
    }

    void OnEnable()
    {
        contextAnimation.Play("UI_Open");
        // Set to Company first so that OpenPersonalRank skips its early return, and the personal
        // tab is rebuilt each time the panel is enabled.
        rankType = eRankType.Company;
        OpenPersonalRank();
    }

    void OnDisable()
    {
        // When a CourseManager exists, disabling the panel opens the CourseIdManager.Course_7
        // entry.
        if (CourseManager.Instance != null)
        {
            CourseManager.Instance.Open(CourseIdManager.Course_7);
        }
    }

    /// <summary>
    /// Clears the current rows and scroll position, then requests fresh data; the list is rebuilt
    /// only when the reply reaches GetItemDatas.
    /// </summary>
    private void Initial()
    {
        ResetScrollable();
        // Turning the scroll area component off and on again runs its disable and enable
        // callbacks.
        scrollableArea.enabled = false;
        scrollableArea.enabled = true;
        GetItemDatas();
    }

    private void OpenPersonalRank()
    {
        // Choosing the tab that is already active does nothing, so no second analytics event or
        // network request is sent.
        if (rankType == eRankType.Personal)
        {
            return;
        }
        AnalyticsManager.Instance.InvokeEvent(AnalyticsEventManager.OpenRankByPersonalInterface);

        // Each tab shows its own summary.
        companyInfoParent.SetActive(false);
        personalInfoParent.SetActive(true);

        buttonPersonalBackground.SetActive(true);
        buttonCompanyBackground.SetActive(false);

        rankType = eRankType.Personal;
        
        Initial();
    }

    private void OpenCompanyRank()
    {
        if (rankType == eRankType.Company)
        {
            return;
        }
        AnalyticsManager.Instance.InvokeEvent(AnalyticsEventManager.OpenRankByCompanyInterface);

        companyInfoParent.SetActive(true);
        personalInfoParent.SetActive(false);

        buttonPersonalBackground.SetActive(false);
        buttonCompanyBackground.SetActive(true);

        rankType = eRankType.Company;

        Initial();
    }

    private void InitialScrollable()
    {
        // Returns any rows still in use to the pool. On the tab-switch path, ResetScrollable has
        // already emptied this list.
        if (cachedContentItems != null && cachedContentItems.Count > 0)
        {
            foreach (Transform item in cachedContentItems)
            {
                unusedContentItems.Add(item);
            }
            cachedContentItems.Clear();
        }
        // The pool is filled only when it is empty, and the prefab is loaded the first time it is
        // needed; later rebuilds reuse the same instances.
        if (unusedContentItems == null || unusedContentItems.Count == 0)
        {
            if (itemPrefab == null)
            {
                itemPrefab = ResourcesManager.Instance.LoadObject("Prefab/Lobby/Rank/Item");
            }
            for (int i = 0; i < maxVisibleItems; i++)
            {
                GameObject s = GameObject.Instantiate(itemPrefab);
                // Each new row goes under the scroll area's content container with unit scale, and
                // stays hidden until a window slot claims it.
                s.transform.parent = scrollableArea.contentContainer.transform;
                s.transform.localScale = Vector3.one;
                s.transform.localPosition = Vector2.zero;
                DoSetActive(s.transform, false);
                unusedContentItems.Add(s.transform);
            }
        }
        
        // With firstCachedItem at -1, the next UpdateListGraphics fills the window from scratch.
        this.firstCachedItem = -1;
        this.previousOffset = 0;
        this.firstVisibleItem = 0;
        this.newContentLength = 0;
        this.lastVisibleItem = 0;
        UpdateListGraphics();
        // The scroll handler is attached after the first layout; ResetScrollable detaches it
        // again.
        RegeditEvent();
    }

    /// <summary>
    /// Hides every shown row and returns it to the pool, resets the content container and detaches
    /// the scroll handler, leaving things ready for InitialScrollable.
    /// </summary>
    private void ResetScrollable()
    {
        if (cachedContentItems != null && cachedContentItems.Count > 0)
        {
            foreach (Transform item in cachedContentItems)
            {
                DoSetActive(item, false);
                unusedContentItems.Add(item);
            }
        }
        cachedContentItems.Clear();

        this.scrollableArea.ResetContentContainer();

        RemoveEvent();
    }

    private void RegeditEvent()
    {
        this.scrollableArea.OnScroll += OnScroll;
    }

    private void RemoveEvent()
    {
        this.scrollableArea.OnScroll -= OnScroll;
    }

    /// <summary>
    /// Binds one row to entry itemIndex of the active tab's bean and positions it; e.g. index 4
    /// with stride 220 goes to y = -880.
    /// </summary>
    private void UpdateItem(Transform itemContent, int itemIndex)
    {
        if (rankType == eRankType.Personal)
        {
            itemContent.GetComponent<Lobby_RankItem>().InitialByPersonal(itemIndex, (this.itemDataByPersonals.itemBeans[itemIndex]));
        }
        else
        {
            itemContent.GetComponent<Lobby_RankItem>().InitialByCompany(itemIndex, (this.itemDataByCompanys.itemBeans[itemIndex]));
        }
        itemContent.localPosition = new Vector3(0, itemIndex * -this.itemStride, 0);
    }

    /// <summary>
    /// Requests the active tab's rankings for the local player. The reply stores the bean, fills
    /// itemDatas with 0..n-1, writes the summary texts and builds the list. Until the reply
    /// arrives, itemDatas stays empty.
    /// </summary>
    private void GetItemDatas()
    {
        itemDatas.Clear();

        if (rankType == eRankType.Personal)
        {
            NetworkData_RankManager.GetRankByPersonals(PlayerInfoManager.GetSelfPlayerInfo().GetPlayerId(), (NetworkData_RankPersonalBean itemDataByPersonals) => 
            {
                this.itemDataByPersonals = itemDataByPersonals;
                for (int i = 0; i < itemDataByPersonals.itemBeans.Count; i++)
                {
                    this.itemDatas.Add(i);
                }
                textSelfIndex.SetText(itemDataByPersonals.selfRanking.ToString());
                textBestScore.SetText(itemDataByPersonals.selfScore.ToString());
                InitialScrollable();
            });
        }
        else
        {
            NetworkData_RankManager.GetRankByCompanys(PlayerInfoManager.GetSelfPlayerInfo().GetPlayerId(), (NetworkData_RankCompanyBean itemDataByCompanys) =>
            {
                this.itemDataByCompanys = itemDataByCompanys;
                for (int i = 0; i < itemDataByCompanys.itemBeans.Count; i++)
                {
                    this.itemDatas.Add(i);
                }
                textCompanyIndex.SetText(itemDataByCompanys.companyRanking.ToString());
                textCompanyPlayerCount.SetText(itemDataByCompanys.playerCount.ToString());
                InitialScrollable();
            });
        }
    }

    private void OnScroll(tk2dUIScrollableArea scrollableArea)
    {
        UpdateListGraphics();
    }

    /// <summary>
    /// Recomputes the visible window from the scroll position and recycles rows so that the cached
    /// rows cover items firstVisibleItem up to lastVisibleItem - 1.
    /// </summary>
    private void UpdateListGraphics()
    {
        // 转换偏移率
        previousOffset = scrollableArea.Value * (scrollableArea.ContentLength - scrollableArea.VisibleAreaLength);
        // 偏移量 / 区域长度
        firstVisibleItem = Mathf.FloorToInt(previousOffset / itemStride);
        // 每行数量 * 每行区域长度 - 偏移量
        newContentLength = itemDatas.Count * itemStride - GetOffsetY();

        // 防止落空导致NAN值
        newContentLength = newContentLength > 0 ? newContentLength : 15;

        // Example with the defaults: 10 items give 10 * 220 - 185 = 2015, and an empty list gives
        // -185, which is clamped to 15. A scroll offset of 500 gives firstVisibleItem = floor(500
        // / 220) = 2. The content length is rewritten only when it has changed.
        if (!Mathf.Approximately(newContentLength, scrollableArea.ContentLength))
        {
            // If the content now fits inside the view, scrolling goes back to the top and every
            // row is recycled, so the window rebuilds from index 0.
            if (newContentLength < scrollableArea.VisibleAreaLength)
            {
                scrollableArea.Value = 0;
                for (int i = 0; i < cachedContentItems.Count; i++)
                {
                    DoSetActive(cachedContentItems[i], false);
                    unusedContentItems.Add(cachedContentItems[i]);
                }
                cachedContentItems.Clear();
                firstCachedItem = -1;
                firstVisibleItem = 0;
            }
            scrollableArea.ContentLength = newContentLength;
            if (scrollableArea.ContentLength > 0.0f)
            {
                // Converts the saved pixel offset back into a scroll value for the new length, so
                // the view keeps its place.
                scrollableArea.Value = previousOffset / (scrollableArea.ContentLength - scrollableArea.VisibleAreaLength);
            }
        }

        // Exclusive upper bound of the window, capped at the item count; e.g. first 2 with 3
        // visible rows and 10 items gives 5.
        lastVisibleItem = Mathf.Min(firstVisibleItem + maxVisibleItems, itemDatas.Count);

        // Drops rows that scrolled off the top, advancing firstCachedItem for each one; if the
        // cache empties, it falls back to -1 for a full rebuild.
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
            {
                firstCachedItem = -1;
            }
        }
        // Drops rows beyond the bottom of the window, taking them from the end of the cache.
        while (firstCachedItem >= 0 && firstCachedItem + cachedContentItems.Count > lastVisibleItem)
        {
            if (cachedContentItems.Count != 0)
            {
                DoSetActive(cachedContentItems[cachedContentItems.Count - 1], false);
                unusedContentItems.Add(cachedContentItems[cachedContentItems.Count - 1]);
                cachedContentItems.RemoveAt(cachedContentItems.Count - 1);
            }
            else
            {
                firstCachedItem = -1;
            }
        }

        // Nothing is cached: fill from firstVisibleItem, taking up to maxVisibleItems rows from
        // the pool.
        if (firstCachedItem < 0)
        {
            firstCachedItem = firstVisibleItem;

            for (int i = firstCachedItem, cnt = Mathf.Min(firstCachedItem + maxVisibleItems, itemDatas.Count); i < cnt; ++i)
            {
                Transform itemContent = unusedContentItems[0];
                cachedContentItems.Add(itemContent);
                unusedContentItems.RemoveAt(0);
                UpdateItem(itemContent, i);
                DoSetActive(itemContent, true);
            }
        }
        else
        {
            // Otherwise the kept rows are extended: items that scrolled in at the top are
            // prepended, then those at the bottom are appended. E.g. with rows 0..2 cached and the
            // view moved to first 2, last 5, rows 0 and 1 were dropped, row 2 is kept, and items 3
            // and 4 are appended.
            while (firstCachedItem > firstVisibleItem)
            {
                --firstCachedItem;
                Transform itemContent = unusedContentItems[0];
                unusedContentItems.RemoveAt(0);
                cachedContentItems.Insert(0, itemContent);
                UpdateItem(itemContent, firstCachedItem);
                DoSetActive(itemContent, true);
            }
            while (firstCachedItem + cachedContentItems.Count < lastVisibleItem)
            {
                Transform itemContent = unusedContentItems[0];
                unusedContentItems.RemoveAt(0);
                UpdateItem(itemContent, firstCachedItem + cachedContentItems.Count);
                cachedContentItems.Add(itemContent);
                DoSetActive(itemContent, true);
            }
        }
    }

    private void DoSetActive(Transform t, bool stateSwitch)
    {
        t.gameObject.SetActive(stateSwitch);
    }

    /// <summary>
    /// Public entry point that re-runs the layout from the current scroll position.
    /// </summary>
    public void Refresh()
    {
        UpdateListGraphics();
    }

    /// <summary>
    /// Asks LobbyManager to close the rank panel.
    /// </summary>
    private void CloseEvent()
    {
        LobbyManager.Instance.CloseRank();
    }

    /// <summary>
    /// Clears the static Instance; OnDestroy calls this.
    /// </summary>
    public void Release()
    {
        if (Instance != null)
        {
            Instance = null;
        }
    }

    void OnDestroy()
    {
        Release();
    }

    private enum eRankType
    {
        Personal,
        Company
    }
}
