/*
 * Shows the player's task list as a recycled scroll view. A small pool of row objects is created,
 * and as the tk2d scrollable area moves these rows are hidden, reused and repositioned for
 * whichever data rows are in view. Opening the panel resets the list, plays the open animation and
 * requests the task data. Only when that reply arrives are the counters filled, the pool built,
 * the rows laid out and the scroll handler attached. Rows move between cachedContentItems, which
 * holds the rows shown in index order starting at firstCachedItem, and unusedContentItems, which
 * is the pool.
 */
using Joker.JokerJson;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 任务管理器
/// </summary>
public class Lobby_TaskManager : MonoBehaviour
{
    /// <summary>
    /// Static handle set in Awake and cleared when the object is destroyed.
    /// </summary>
    public static Lobby_TaskManager Instance;

    [SerializeField]
    private Animation contextAnimation;

    [SerializeField]
    private tk2dUIScrollableArea scrollableArea;

    /// <summary>
    /// Vertical distance between rows in content units; row positions and the content length are
    /// both derived from it.
    /// </summary>
    public float itemStride = 220;

    public float offsetY = -35;

    /// <summary>
    /// Largest number of rows shown at once, and also the number of row objects the pool creates,
    /// so a window of this many rows can be served from the pool.
    /// </summary>
    [SerializeField]
    private int maxVisibleItems = 3;

    /// <summary>
    /// Scroll distance in content units, recomputed at each update from the area's normalised
    /// Value.
    /// </summary>
    private float previousOffset;

    /// <summary>
    /// Index of the top row in view; lastVisibleItem is the exclusive end of the window.
    /// </summary>
    private int firstVisibleItem;

    private float newContentLength;

    private int lastVisibleItem;

    private List<Transform> cachedContentItems = new List<Transform>();

    private NetworkData_TaskBean itemDatas;

    private List<Transform> unusedContentItems = new List<Transform>();

    private GameObject itemPrefab;

    /// <summary>
    /// Data index of cachedContentItems[0]; -1 means nothing is cached and the window must be
    /// rebuilt from scratch.
    /// </summary>
    private int firstCachedItem = -1;

    [SerializeField]
    private tk2dDynamicText textTotalCount;

    [SerializeField]
    private tk2dDynamicText textCompletedCount;

    /// <summary>
    /// Trims the content length so that scrolling stops at the last row. With the defaults this is
    /// (3 - 2) * 220 - 35 = 185, so five tasks give a length of 5 * 220 - 185 = 915.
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
        contextAnimation.Play("UI_Open");

        // The animation starts first; the list itself fills in only when the task reply comes
        // back.
        Initial();
    }

    private void OnDisable()
    {
        // Only runs when a CourseManager instance exists; it then opens CourseIdManager.Course_7.
        if (CourseManager.Instance != null)
        {
            CourseManager.Instance.Open(CourseIdManager.Course_7);
        }
    }

    private void Initial()
    {
        ResetScrollable();

        // Switching the component off and on runs its disable and enable callbacks after the
        // content container has been reset.
        scrollableArea.enabled = false;
        scrollableArea.enabled = true;

        GetItemDatas();

    }

    private void InitialScrollable()
    {
        // Rows still in use go back to the pool, so a second reply does not create fresh objects.
        if (cachedContentItems != null && cachedContentItems.Count > 0)
        {
            foreach (Transform tTemp in cachedContentItems)
            {
                unusedContentItems.Add(tTemp);
            }
            cachedContentItems.Clear();
        }
        // Objects are created only when the pool is empty, so reopening reuses the same rows. The
        // prefab is loaded once and kept.
        if ((unusedContentItems == null) || (unusedContentItems.Count == 0))
        {
            if (itemPrefab == null)
            {
                itemPrefab = ResourcesManager.Instance.LoadObject("Prefab/Lobby/Task/Item");
            }

            for (int i = 0; i < maxVisibleItems; i++)
            {
                GameObject tmpGo = GameObject.Instantiate(itemPrefab);
                tmpGo.transform.parent = scrollableArea.contentContainer.transform;
                tmpGo.transform.localScale = Vector3.one;
                tmpGo.transform.localPosition = Vector2.zero;
                DoSetActive(tmpGo.transform, false);
                unusedContentItems.Add(tmpGo.transform);
            }
        }

        // Zeroing the window state with firstCachedItem at -1 makes the next UpdateListGraphics
        // lay out rows from the first visible index.
        firstCachedItem = -1;
        previousOffset = 0;
        firstVisibleItem = 0;
        newContentLength = 0;
        lastVisibleItem = 0;

        UpdateListGraphics();

        // Subscribed only after itemDatas is set, because every scroll reads it. ResetScrollable
        // removes the handler again, so reopening does not add a second one.
        RegeditEvent();
    }

    private void ResetScrollable()
    {
        if (cachedContentItems != null && cachedContentItems.Count > 0)
        {
            foreach (Transform tTemp in cachedContentItems)
            {
                DoSetActive(tTemp, false);
                unusedContentItems.Add(tTemp);
            }

        }
        // Hidden rows join the pool before the container is reset.
        cachedContentItems.Clear();

        scrollableArea.ResetContentContainer();

        RemoveEvent();
    }

    private void RegeditEvent()
    {
        scrollableArea.OnScroll += this.OnScroll;
    }

    private void RemoveEvent()
    {
        scrollableArea.OnScroll -= this.OnScroll;
    }

    private void UpdateItem(Transform itemContent, int itemIndex)
    {
        // Expects itemIndex to be a valid index into itemDatas.itemBeans.
        itemContent.GetComponent<Lobby_TaskItem>().Initial(itemIndex, itemDatas.itemBeans[itemIndex]);

        // Rows stack downward: with a stride of 220, index 2 sits at y = -440.
        itemContent.localPosition = new Vector3(0, itemIndex * -itemStride, 0);
    }

    /// <summary>
    /// 获取数据
    /// </summary>
    private void GetItemDatas()
    {
        // Asynchronous: the callback stores the reply, fills both counters and only then builds
        // the list.
        NetworkData_TaskManager.GetTask(PlayerInfoManager.GetSelfPlayerInfo().GetPlayerId(), (taskBean) =>
        {
            itemDatas = taskBean;

            textTotalCount.SetText(taskBean.totalCount.ToString());
            textCompletedCount.SetText(taskBean.completedCount.ToString());

            InitialScrollable();
        });

    }

    private void OnScroll(tk2dUIScrollableArea scrollableArea)
    {
        UpdateListGraphics();
    }

    private void UpdateListGraphics()
    {
        // Converts the normalised Value back to a distance. For example, Value 0.5 with a content
        // length of 915 and a visible length of 415 gives 250, so firstVisibleItem is floor(250 /
        // 220) = 1.
        previousOffset = scrollableArea.Value * (scrollableArea.ContentLength - scrollableArea.VisibleAreaLength);
        firstVisibleItem = Mathf.FloorToInt(previousOffset / itemStride);

        // Content length for the current row count. At zero or below, for example no tasks giving
        // -185, a fixed 15 is used instead.
        newContentLength = itemDatas.itemBeans.Count * itemStride  - GetOffsetY();
        newContentLength = newContentLength > 0 ? newContentLength : 15;

        // Runs only when the length changes. If the content shrinks below the visible area, the
        // scroll resets to the top and every cached row returns to the pool.
        if (!Mathf.Approximately(newContentLength, scrollableArea.ContentLength))
        {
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
            if (scrollableArea.ContentLength > 0)
            {
                // Re-expresses the kept distance as a Value against the new length, so the view
                // does not jump.
                scrollableArea.Value = previousOffset / (scrollableArea.ContentLength - scrollableArea.VisibleAreaLength);
            }
        }

        // Exclusive end of the window, capped by the row count; for example, a first row of 1 with
        // five tasks gives 4.
        lastVisibleItem = Mathf.Min(firstVisibleItem + maxVisibleItems, itemDatas.itemBeans.Count);

        // Drops rows above the window from the front and advances firstCachedItem; an empty cache
        // ends the loop by setting -1.
        while (firstCachedItem >= 0 && firstCachedItem < firstVisibleItem)
        {
            if (cachedContentItems.Count != 0)
            {
                firstCachedItem++;
                DoSetActive(cachedContentItems[0], false);
                unusedContentItems.Add(cachedContentItems[0]);
                cachedContentItems.RemoveAt(0);
            }
            else
            {
                firstCachedItem = -1;
            }
        }

        // Drops rows past the window end from the back.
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

        // With nothing cached, the whole window is filled from the pool starting at
        // firstVisibleItem.
        if (firstCachedItem < 0)
        {
            firstCachedItem = firstVisibleItem;

            for (int i = firstCachedItem, iEnd = Mathf.Min(firstCachedItem + maxVisibleItems, itemDatas.itemBeans.Count); i < iEnd; i++)
            {
                Transform tmp = unusedContentItems[0];
                cachedContentItems.Add(tmp);
                unusedContentItems.RemoveAt(0);
                UpdateItem(tmp, i);
                DoSetActive(tmp, true);
            }
        }
        else
        {
            // Otherwise only the gaps are filled: rows are prepended when scrolling up and
            // appended when scrolling down. For example, with rows 0 to 2 cached and a window of 2
            // to 5, trimming leaves row 2, then rows 3 and 4 are appended.
            while (firstCachedItem > firstVisibleItem)
            {
                firstCachedItem--;
                Transform tmp = unusedContentItems[0];
                unusedContentItems.RemoveAt(0);
                cachedContentItems.Insert(0, tmp);
                UpdateItem(tmp, firstCachedItem);
                DoSetActive(tmp, true);
            }
            while (firstCachedItem + cachedContentItems.Count < lastVisibleItem)
            {
                Transform tmp = unusedContentItems[0];
                unusedContentItems.RemoveAt(0);
                UpdateItem(tmp, firstCachedItem + cachedContentItems.Count);
                cachedContentItems.Add(tmp);
                DoSetActive(tmp, true);
            }
        }
    }

    /// <summary>
    /// 激活或者隐藏
    /// </summary>
    /// <param name="t"></param>
    /// <param name="stateSwitch"></param>
    private void DoSetActive(Transform t, bool stateSwitch)
    {
        t.gameObject.SetActive(stateSwitch);
    }

    /// <summary>
    /// Lays the list out again with the current data; this needs itemDatas to have arrived.
    /// </summary>
    public void Refresh()
    {
        UpdateListGraphics();
    }

    private void CloseEvent()
    {
        LobbyManager.Instance.CloseTask();
    }

    /// <summary>
    /// 释放资源
    /// </summary>
    public void Release()
    {
        // Clears the static handle so that Instance does not refer to a destroyed object.
        if (Instance != null)
        {
            Instance = null;
        }
    }

    private void OnDestroy()
    {
        Release();
    }
}
