/*
 * Lists the question types the local player can choose for a challenge against a friend, drawn
 * with the same pooled virtual scrolling as the rank panel, and starts the challenge match.
 * Initial stores the friend id and fetches the types. The reply turns each QuestionTypeBean into a
 * Lobby_SelectQuestionTypeBean and builds the list. A row's challenge action returns through
 * ChallengeEvent, which opens the finding panel, waits briefly and sends the challenge request.
 * That reply either loads the battle scene or closes the panel and shows a prompt.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using Joker;
using Joker.Network;
using Joker.JokerJson;

public class Lobby_SelectQuestionTypeManager : MonoBehaviour
{
    /// <summary>
    /// Static handle set in Awake; rows reach ChallengeEvent through it.
    /// </summary>
    public static Lobby_SelectQuestionTypeManager Instance;

    [SerializeField]
    private Animation contextAnimation;
    [SerializeField]
    private GameObject buttonReturnUp;

    /// <summary>
    /// Opponent for the challenge, set by Initial and sent with StartChallengeByFriend.
    /// </summary>
    private string friendId;

    [SerializeField]
    private tk2dUIScrollableArea scrollableArea;
    /// <summary>
    /// Rows currently shown, in index order: entry k displays item firstCachedItem + k.
    /// </summary>
    private List<Transform> cachedContentItems = new List<Transform>();
    /// <summary>
    /// Spare row objects; taken from the front, returned to the end.
    /// </summary>
    private List<Transform> unusedContentItems = new List<Transform>();
    /// <summary>
    /// Index shown by cachedContentItems[0], or -1 when the window must be rebuilt from scratch.
    /// </summary>
    private int firstCachedItem = -1;
    [SerializeField]
    private int maxVisibleItems = 3;
    private float previousOffset = 0;
    private int firstVisibleItem = 0;
    private float newContentLength = 0;
    private int lastVisibleItem = 0;
    /// <summary>
    /// Null until the first GetItemDatas; rows read their bean from it by index.
    /// </summary>
    private List<Lobby_SelectQuestionTypeBean> itemDatas;
    public float itemStride = 220f;
    public float offsetY = -35f;
    private GameObject itemPrefab;

    /// <summary>
    /// Subtracted from the total row height to get the content length; with the defaults it is 1 *
    /// 220 - 35 = 185.
    /// </summary>
    private float GetOffsetY()
    {
        return (maxVisibleItems - 2) * itemStride + offsetY;
    }

    void Awake()
    {
        Instance = this;
    }

    /// <summary>
    /// Stores the friend, shows or hides the return-up button, optionally plays the opening
    /// animation, then requests the type list. The list is built when that reply arrives.
    /// </summary>
    public void Initial(string friendId, bool animationSwitch, bool returnUpButtonSwitch)
    {
        this.friendId = friendId;
        buttonReturnUp.SetActive(returnUpButtonSwitch);
        if (animationSwitch)
        {
            contextAnimation.Play("UI_Open");
        }
        GetItemDatas();
    }

    private void InitialScrollable()
    {
        // Returns rows still in use to the pool before the window is rebuilt.
        if (cachedContentItems != null && cachedContentItems.Count > 0)
        {
            foreach (Transform item in cachedContentItems)
            {
                unusedContentItems.Add(item);
            }
            cachedContentItems.Clear();
        }

        // Row objects are created only while the pool is empty; the prefab is loaded on first
        // need.
        if (unusedContentItems == null || unusedContentItems.Count == 0)
        {
            if (itemPrefab == null)
            {
                itemPrefab = ResourcesManager.Instance.LoadObject("Prefab/Lobby/SelectQuestionType/Item");
            }
            for (int i = 0; i < maxVisibleItems; i++)
            {
                GameObject s = GameObject.Instantiate(itemPrefab);
                s.transform.parent = scrollableArea.contentContainer.transform;
                s.transform.localScale = Vector3.one;
                s.transform.localPosition = Vector2.zero;
                DoSetActive(s.transform, false);
                unusedContentItems.Add(s.transform);
            }
        }

        // With firstCachedItem at -1, the next layout fills the window from scratch; the scroll
        // handler is attached after that layout.
        this.firstCachedItem = -1;
        this.previousOffset = 0;
        this.firstVisibleItem = 0;
        this.newContentLength = 0;
        this.lastVisibleItem = 0;
        UpdateListGraphics();
        RegeditEvent();
    }

    /// <summary>
    /// Hides all shown rows and returns them to the pool, resets the content container and detaches
    /// the scroll handler.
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
    /// Passes the index so the row can alternate its background, then places it at y = -index *
    /// itemStride.
    /// </summary>
    private void UpdateItem(Transform itemContent, int itemIndex)
    {
        itemContent.GetComponent<Lobby_SelectQuestionTypeItem>().Initial(itemIndex, this.itemDatas[itemIndex]);
        itemContent.localPosition = new Vector3(0, itemIndex * -this.itemStride, 0);
    }

    /// <summary>
    /// The list is created on first use and cleared before each request. The reply appends one bean
    /// per returned type, in the order received, and then builds the list.
    /// </summary>
    private void GetItemDatas()
    {
        if (itemDatas == null)
        {
            itemDatas = new List<Lobby_SelectQuestionTypeBean>();
        }
        itemDatas.Clear();
        NetworkData_QuestionTypeManager.GetQuestionTypes(PlayerInfoManager.GetSelfPlayerInfo().GetPlayerId(), (List<QuestionTypeBean> questionTypeBeans) =>
        {
            foreach (QuestionTypeBean item in questionTypeBeans)
            {
                Lobby_SelectQuestionTypeBean typeBean = new Lobby_SelectQuestionTypeBean();
                typeBean.typeId = item.typeId;
                typeBean.typeName = item.typeName;
                typeBean.typeBrief = item.typeBrief;
                typeBean.typeCurrentLevel = item.currentLevel;
                typeBean.typeMaxLevel = item.maxLevel;
                typeBean.typeCurrentExperience = item.currentExperience;
                typeBean.typeMaxExperience = item.maxExperience;
                this.itemDatas.Add(typeBean);
            }
            InitialScrollable();
        });
    }



    private void OnScroll(tk2dUIScrollableArea scrollableArea)
    {
        UpdateListGraphics();
    }

    /// <summary>
    /// Recomputes the window from the scroll position and recycles rows so the cached rows cover
    /// items firstVisibleItem up to lastVisibleItem - 1.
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

        // Example: 5 types give 5 * 220 - 185 = 915, and no types give -185, clamped to 15. An
        // offset of 450 gives firstVisibleItem = floor(450 / 220) = 2. The content length is
        // written only when it has changed.
        if (!Mathf.Approximately(newContentLength, scrollableArea.ContentLength))
        {
            // Content that fits inside the view resets scrolling to the top and recycles every
            // row.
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
                // Rescales the saved pixel offset to the new length so the view keeps its place.
                scrollableArea.Value = previousOffset / (scrollableArea.ContentLength - scrollableArea.VisibleAreaLength);
            }
        }

        // Exclusive end of the window, capped at the item count.
        lastVisibleItem = Mathf.Min(firstVisibleItem + maxVisibleItems, itemDatas.Count);

        // Drops rows above the window and advances firstCachedItem; an empty cache falls back to
        // -1.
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
        // Drops rows below the window from the end of the cache.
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

        // Nothing is cached: fill up to maxVisibleItems rows from firstVisibleItem.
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
            // Prepends items that scrolled in at the top, then appends those at the bottom, so the
            // cache stays contiguous and in order.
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
    /// Re-runs the layout from the current scroll position.
    /// </summary>
    public void Refresh()
    {
        UpdateListGraphics();
    }

    private void CloseEvent()
    {
        LobbyManager.Instance.CloseSelectQuestionType();
    }

    /// <summary>
    /// Clears the static Instance.
    /// </summary>
    public void Release()
    {
        if (Instance != null)
        {
            Instance = null;
        }
    }

    /// <summary>
    /// Closes this panel, then asks LobbyManager to return to the friend view.
    /// </summary>
    private void ReturnUpEvent()
    {
        LobbyManager.Instance.CloseSelectQuestionType();
        LobbyManager.Instance.ReturnFriend();
    }

    private void ReturnEvent()
    {
        LobbyManager.Instance.CloseSelectQuestionType();
    }

    /// <summary>
    /// Shows the finding panel with CancelChallenge as its cancel action. The challenge request
    /// carries the local player's id, role and clothe, the friend id and the chosen type.
    /// </summary>
    public void ChallengeEvent(string questionTypeId)
    {
        Lobby_FindManager.Instance.Open(CancelChallenge);
        // The request is sent from a 0.5-second countdown callback, after the finding panel is
        // already open.
        CountdownManager.Instance.StartCountdown(0.5f, () =>
        {
            NetworkData_ChallengeManager.StartChallengeByFriend(PlayerInfoManager.GetSelfPlayerInfo().GetPlayerId(), PlayerInfoManager.GetSelfPlayerInfo().GetPlayerRole(), PlayerInfoManager.GetSelfPlayerInfo().GetPlayerClothe(), friendId, questionTypeId, (int stateCode, JsonObject matchResultData) =>
            {
                // On 200 the battle is set up: the question type, the match id and question count
                // from the reply, the player infos and the Challenge match type, all before
                // Scene_Battle loads.
                if (stateCode == 200)
                {
                    BattleManager.Instance.SetQuestionTypeId(questionTypeId);
                    Battle_MatchInfo.SetMatchId(Convert.ToInt32(matchResultData["matchId"]));
                    ToolManager.AnalysisPlayerInfos(matchResultData);
                    BattleManager.Instance.SetMatchType(eMatchType.Challenge);
                    BattleManager.Instance.SetQuestionCount(Convert.ToInt32(matchResultData["questionNum"]));
                    SceneManager.LoadScene("Scene_Battle");
                }
                else if (stateCode == 1014)
                {
                    // Codes 1014, 1008 and 500 each close the finding panel and show their own
                    // prompt; any other code takes no action here.
                    CloseChallenge();
                    SingletonManager<PromptBoxManager>.Instance.Open(PromptIdManager.EnemyMatching);
                }
                else if (stateCode == 1008)
                {
                    CloseChallenge();
                    SingletonManager<PromptBoxManager>.Instance.Open(PromptIdManager.PhysicalNoEnough);
                }
                else if (stateCode == 500)
                {
                    CloseChallenge();
                    SingletonManager<PromptBoxManager>.Instance.Open(PromptIdManager.OtherError);
                }
            });
        });
    }

    /// <summary>
    /// Removes the onMatchBegin receiver and the challengeFriend send callback, then hides the
    /// finding panel without telling the server.
    /// </summary>
    private void CloseChallenge()
    {
        JokerNetwork.RemoveReceive("onMatchBegin");
        JokerNetwork.RemoveSendCallback("logic.matchHandler.challengeFriend");
        Lobby_FindManager.Instance.Close();
    }

    /// <summary>
    /// Same cleanup as CloseChallenge, but it also sends cancelMatch with the player id so the
    /// server drops the pending match.
    /// </summary>
    private void CancelChallenge()
    {
        JokerNetwork.RemoveReceive("onMatchBegin");
        JokerNetwork.RemoveSendCallback("logic.matchHandler.challengeFriend");
        JsonObject jsonObject = new JsonObject();
        jsonObject.Add("playerId", PlayerInfoManager.GetSelfPlayerInfo().GetPlayerId());
        JokerNetwork.Send("logic.matchHandler.cancelMatch", jsonObject);
        Lobby_FindManager.Instance.Close();
    }
}
