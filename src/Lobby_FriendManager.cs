/*
 * Shows the lobby friend list as a scroll list that reuses a small set of row objects, and lets
 * the player send a friend request. Initial resets the scroll area and asks the server for
 * friends. Only when that reply arrives does InitialScrollable build the pool of row objects and
 * subscribe to scrolling. From then on each scroll event runs UpdateListGraphics, which sizes the
 * content to the friend count and binds only the rows inside the visible window, moving row
 * transforms between an in-use list (kept in index order) and an unused pool. The add-friend
 * handler sends the typed id and turns the reply code into a prompt.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Joker.Network;
using Joker.JokerJson;

public class Lobby_FriendManager : MonoBehaviour
{
    /// <summary>
    /// Static handle set in Awake and cleared by Release when the object is destroyed.
    /// </summary>
    public static Lobby_FriendManager Instance;

    //这里是控制特效和动画的
    [SerializeField]
    private Animation contextAnimation;

    [SerializeField]
    private tk2dUIScrollableArea scrollableArea;

    /// <summary>
    /// Scroll offset in pixels and the visible index window, from firstVisibleItem up to but not
    /// including lastVisibleItem, recomputed on every UpdateListGraphics call.
    /// </summary>
    float previousOffset;
    int firstVisibleItem;
    float newContentLength;
    int lastVisibleItem;

    private NetworkData_FriendBean itemDatas;

    private GameObject itemPrefab;

    //滑动容器内缓存的数据
    List<Transform> cachedContentItems = new List<Transform>();
    List<Transform> unusedContentItems = new List<Transform>();
    /// <summary>
    /// Data index shown by cachedContentItems[0], with the cached rows covering consecutive indices
    /// from here; -1 means nothing is cached and the next update fills the window afresh.
    /// </summary>
    int firstCachedItem = -1;

    [SerializeField]
    private GameObject addFriendParent;
    [SerializeField]
    private tk2dUIDynamicTextInput textInputAddFriend;
    [SerializeField]
    private int maxVisibleItems = 3;
    public float itemStride = 220;
    public float offsetY = -35f;
        
    /// <summary>
    /// Height trimmed from the content length so the last row ends near the bottom of the view;
    /// with the defaults (3 - 2) * 220 - 35 = 185.
    /// </summary>
    float GetOffsetY()
    {
        return (maxVisibleItems - 2) * itemStride + offsetY;
    }

    void Awake ()
    {
        Instance = this;
    }

    /// <summary>
    /// 界面初使化
    /// </summary>
    public void Initial()
    {
        AnalyticsManager.Instance.InvokeEvent(AnalyticsEventManager.OpenFriendInterface);

        contextAnimation.Play("UI_Open");
        // Hides old rows and removes the OnScroll handler before the request, so that
        // InitialScrollable can add the handler back without subscribing it twice.
        ResetScrollable();

        // Turning the component off and on again makes Unity run its OnDisable and OnEnable once
        // more.
        scrollableArea.enabled = false;
        scrollableArea.enabled = true;

        GetItemDatas();
    }

    /// <summary>
    /// 滚动条初始化
    /// </summary>
    private void InitialScrollable()
    {
        // Moves any rows still in use back into the pool so the window is rebuilt from index 0.
        if (cachedContentItems != null && cachedContentItems.Count > 0)
        {
            foreach (var item in cachedContentItems)
            {
                unusedContentItems.Add(item);
            }
            cachedContentItems.Clear();
        }

        // Rows are instantiated only when the pool is empty, maxVisibleItems of them, which is the
        // widest window UpdateListGraphics can ask for; later opens reuse them.
        if (unusedContentItems == null || unusedContentItems.Count == 0)
        {
            if (itemPrefab == null)
            {
                itemPrefab = ResourcesManager.Instance.LoadObject("Prefab/Lobby/Friend/Item");
            }

            for (int i = 0; i < maxVisibleItems; i++)
            {
                var obj = GameObject.Instantiate(itemPrefab);
                // Parented under the content container so the rows move with the scrolled content.
                obj.transform.parent = scrollableArea.contentContainer.transform;
                obj.transform.localScale = Vector3.one;
                obj.transform.localPosition = Vector2.zero;
                DoSetActive(obj.transform, false);
                unusedContentItems.Add(obj.transform);
            }
        }

        // A firstCachedItem of -1 sends UpdateListGraphics down its fill-from-scratch branch.
        firstCachedItem = -1;
        previousOffset = 0;
        firstVisibleItem = 0;
        newContentLength = 0;
        lastVisibleItem = 0;

        UpdateListGraphics();

        RegeditEvent();
    }

    private void ResetScrollable()
    {
        if (cachedContentItems != null && cachedContentItems.Count > 0)
        {
            foreach (var item in cachedContentItems)
            {
                DoSetActive(item, false);
                unusedContentItems.Add(item);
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

    void UpdateItem(Transform itemContent , int itemIndex)
    {
        var itemScript = itemContent.GetComponent<Lobby_FriendItem>();
        // itemIndex must be a valid index into itemBeans; the callers clamp it below the friend
        // count.
        itemScript.Initial(itemIndex, itemDatas.itemBeans[itemIndex]);

        // Rows stack downward by itemStride: with 220, index 2 sits at y = -440.
        itemContent.localPosition = new Vector3(0, (itemIndex * -itemStride), 0);
    }

    private void GetItemDatas()
    {
        // itemDatas stays unset until this callback runs, and UpdateListGraphics reads it, so the
        // list is built and scrolling is wired up only inside the callback.
        NetworkData_FriendManager.GetFriends(PlayerInfoManager.GetSelfPlayerInfo().GetPlayerId(), (itemDatas) =>
        {
            this.itemDatas = itemDatas;
            InitialScrollable();
        });
    }

    private void OnScroll(tk2dUIScrollableArea scrollableArea)
    {
        UpdateListGraphics();
    }

    void UpdateListGraphics()
    {
        // Turns the normalized scroll Value into a pixel offset. For example, Value 0.5 with
        // content 915 and view 600 gives 157.5, so firstVisibleItem is floor(157.5 / 220) = 0.
        previousOffset = scrollableArea.Value * (scrollableArea.ContentLength - scrollableArea.VisibleAreaLength);
        firstVisibleItem = Mathf.FloorToInt(previousOffset / itemStride);
        // Content length follows the friend count: 5 friends give 5 * 220 - 185 = 915. An empty or
        // very short list gives zero or less, which is replaced by 15.
        newContentLength = (itemDatas.itemBeans.Count * itemStride) - GetOffsetY();

        newContentLength = newContentLength <= 0 ? 15 : newContentLength;
        // This runs only when the length changes. If the content now fits inside the view,
        // scrolling goes back to the top and every row returns to the pool so the window restarts
        // at 0. The old pixel offset is then turned back into a Value for the new length.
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
                scrollableArea.Value = previousOffset / (scrollableArea.ContentLength - scrollableArea.VisibleAreaLength);
            }
        }

        // Exclusive end of the window, clamped to the friend count.
        lastVisibleItem = Mathf.Min(firstVisibleItem + maxVisibleItems, itemDatas.itemBeans.Count);

        //释放超出范围的热层控件
        while (firstCachedItem >= 0 && firstCachedItem < firstVisibleItem)
        {
            if (cachedContentItems.Count == 0)
            {
                firstCachedItem = -1;
                break;
            }
            firstCachedItem++;
            DoSetActive(cachedContentItems[0], false);
            unusedContentItems.Add(cachedContentItems[0]);
            cachedContentItems.RemoveAt(0);
        }

        // Drops rows from the back while the cached range runs past lastVisibleItem. For example,
        // with rows 0 to 2 cached, 4 friends and firstVisibleItem 1, the front loop removes row 0,
        // leaving 1 and 2, which need no trimming here.
        while (firstCachedItem >= 0 && firstCachedItem + cachedContentItems.Count > lastVisibleItem)
        {
            if (cachedContentItems.Count == 0)
            {
                firstCachedItem = -1;
                break;
            }
            DoSetActive(cachedContentItems[cachedContentItems.Count - 1], false);
            unusedContentItems.Add(cachedContentItems[cachedContentItems.Count - 1]);
            cachedContentItems.RemoveAt(cachedContentItems.Count - 1);
        }

        // With nothing cached, binds a fresh row for every index in the window, taking objects
        // from the front of the pool.
        if (firstCachedItem < 0 )
        {
            firstCachedItem = firstVisibleItem;
            int max = Mathf.Min(firstCachedItem + maxVisibleItems,itemDatas.itemBeans.Count);
            for (int i = firstCachedItem; i < max; ++i)
            {
                Transform itemContent = unusedContentItems[0];
                cachedContentItems.Add(itemContent);
                unusedContentItems.RemoveAt(0);

                UpdateItem(itemContent , i);
                DoSetActive(itemContent, true);
            }
        }
        else
        {
            // Scrolling up: prepends rows for indices above the cached range, inserting at
            // position 0 to keep the list in index order.
            while (firstCachedItem > firstVisibleItem)
            {
                firstCachedItem--;
                Transform itemContent = unusedContentItems[0];
                unusedContentItems.RemoveAt(0);
                cachedContentItems.Insert(0, itemContent);
                UpdateItem(itemContent ,firstCachedItem);
                DoSetActive(itemContent, true);
            }

            // Scrolling down: appends rows until the range reaches lastVisibleItem; in the example
            // above, index 3 is bound to a pooled object here.
            while (firstCachedItem + cachedContentItems.Count < lastVisibleItem)
            {
                Transform itemContent = unusedContentItems[0];
                unusedContentItems.RemoveAt(0);
                UpdateItem(itemContent , firstCachedItem + cachedContentItems.Count);
                cachedContentItems.Add(itemContent);
                DoSetActive(itemContent, true);
            }
        }

    }

    private void DoSetActive(Transform t ,bool stateSwitch)
    {
        t.gameObject.SetActive(stateSwitch);
    }

    /// <summary>
    /// Lays the list out again from the current data, so itemDatas must already have arrived.
    /// </summary>
    public void Refresh()
    {
        UpdateListGraphics();
    }

    private void OpenAddFriend()
    {
        addFriendParent.SetActive(true);
        // Sets the placeholder text shown while the input is empty.
        textInputAddFriend.SetEmptyDisplayText("账号");
    }

    private void CloseAddFriend()
    {
        addFriendParent.SetActive(false);
    }

    private void ButtonEvent_AddFriend()
    {
        // The panel closes, and a loading overlay stays up until the server replies.
        CloseAddFriend();

        LoadingManager.Instance.Open();

        var data = new JsonObject();
        data.Add("playerId", PlayerInfoManager.GetSelfPlayerInfo().GetPlayerId());
        data.Add("friendId", textInputAddFriend.GetInputText());
        DebugManager.Log("加为好友：玩家Id："+PlayerInfoManager.GetSelfPlayerInfo().GetPlayerId() + " 对方Id：" + textInputAddFriend.GetInputText());
        // The callback closes the overlay first. A timed-out reply opens the timeout prompt;
        // otherwise the numeric code picks the prompt, each listed code opening its own and any
        // other code opening the generic error.
        JokerNetwork.Send("logic.playerHandler.addFriend", data, (jsonObject) =>
        {
            DebugManager.Log("加为好友：" + jsonObject.ToString());
            LoadingManager.Instance.Close();
            if (!JokerNetwork.CheckTimeout(jsonObject))
            {
                int code = System.Convert.ToInt32(jsonObject["code"]);
                if (code == 200)
                {
                    SingletonManager<PromptBoxManager>.Instance.Open(PromptIdManager.SuccessAddFriend);
                }
                else if (code == 1021)
                {
                    SingletonManager<PromptBoxManager>.Instance.Open(PromptIdManager.AccountNotExist);
                }
                else if (code == 1022)
                {
                    SingletonManager<PromptBoxManager>.Instance.Open(PromptIdManager.AlreadyIsFriend);
                }
                else if (code == 1023)
                {
                    SingletonManager<PromptBoxManager>.Instance.Open(PromptIdManager.CannotAddSelfFriend);
                }
                else
                {
                    SingletonManager<PromptBoxManager>.Instance.Open(PromptIdManager.OtherError);
                }
            }
            else
            {
                SingletonManager<PromptBoxManager>.Instance.Open(PromptIdManager.NetworkTimeout);
            }
        });
    }

    private void CloseEvent()
    {
        LobbyManager.Instance.CloseFriend();
    }

    public void Release()
    {
        // Clears the static handle so Instance no longer points at this object once it is
        // destroyed.
        if (Instance != null)
        {
            Instance = null;
        }
    }
    void OnDestroy()
    {
        Release();
    }
}
