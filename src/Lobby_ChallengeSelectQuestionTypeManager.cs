/*
 * Runs a horizontally scrolling carousel of question types backed by a small pool of reused card
 * objects. Initial empties the pool and starts a load: local types for Practice, otherwise a
 * server request whose reply is ignored if a newer load has begun. The loaded list gets a
 * placeholder card at each end. UpdateListGraphics then maps the scroll offset to an index window
 * and moves pooled cards between cachedContentItems and unusedContentItems, so only cards in that
 * window are active. Every LateUpdate scales, fades and layers cards by their world x around a
 * centre line and tracks the largest as the selection; after a scroll ends it slides the content
 * until that card sits on the centre.
 */
using System.Collections.Generic;
using Joker.JokerJson;
using UnityEngine;

/// <summary>
/// 挑战界面-选择问题类型
/// </summary>
public class Lobby_ChallengeSelectQuestionTypeManager : MonoBehaviour 
{
    /// <summary>
    /// 滚动容器
    /// </summary>
    [SerializeField]
    private tk2dUIScrollableArea scrollableArea;

    /// <summary>
    /// 用来将要移除的item重数据库中取出并使用的缓存容器
    /// </summary>
    private List<Transform> cachedContentItems = new List<Transform>();

    /// <summary>
    /// 缓存区域里的数据编号 如果小于0的话说明为空
    /// </summary>
    private int firstCachedItem = -1;

    /// <summary>
    /// 偏移量
    /// </summary>
    private float previousOffset = 0;

    /// <summary>
    /// 滚动区域当前位置最前面的物体的下标
    /// </summary>
    private int firstVisibleItem = 0;

    /// <summary>
    /// 滚动区域中能够同时出现的最大物体数量
    /// </summary>
    [SerializeField]
    private int maxVisibleItems = 3;

    /// <summary>
    /// 滚动区域中物体之间的间隔
    /// </summary>
    [SerializeField]
    private float itemStride = 220f;

    /// <summary>
    /// 偏移量
    /// </summary>
    [SerializeField]
    private float offsetX = -35f;

    /// <summary>
    /// 滚动区域当前content总长
    /// </summary>
    private float newContentLength = 0f;

    /// <summary>
    /// 滚动区域当前位置最后面的物体的下标
    /// </summary>
    private int lastVisibleItem = 0;

    /// <summary>
    /// 未使用的缓存容器
    /// </summary>
    private List<Transform> unusedContentItems = new List<Transform>();

    /// <summary>
    /// 最小alpha
    /// </summary>
    [SerializeField]
    private float minAlpha = 150f;

    /// <summary>
    /// 最大alpha
    /// </summary>
    [SerializeField]
    private float maxAlpha = 255f;

    //目标alpha
    [SerializeField]
    private float targetAlpha;

    /// <summary>
    /// 最小缩放比例
    /// </summary>
    [SerializeField]
    private float minScale = 0.8f;

    /// <summary>
    /// 缩放比例
    /// </summary>
    [SerializeField]
    private float scaleRatio = 0.001f;

    /// <summary>
    /// 目标缩放比例
    /// </summary>
    private Vector2 targetScale;

    //特殊物体选中的判定位置
    private float resourcesPositionX = -47f;

    //缩放的宽度
    [SerializeField]
    private float scaleWidth = 180f;

    //左侧X坐标
    private float leftX;

    //右侧X坐标
    private float rightX;

    //最小层级
    private int minLayer = 30;

    //最大层级
    private int maxLayer = 40;

    /// <summary>
    /// 数据容器
    /// </summary>
    private List<Lobby_ChallengeSelectQuestionTypeBean> itemDatas;

    /// <summary>
    /// 最新的数据请求，较早请求的回复不再使用
    /// </summary>
    private int itemDatasRequest;

    /// <summary>
    /// 容器条目资源
    /// </summary>
    GameObject itemPrefab;

    //之前选中的条目
    private GameObject previousSelectItem;

    //选中的条目
    private GameObject selectItem;

    /// <summary>
    /// 点下滚动区域位置
    /// </summary>
    private Vector2 snapBackDownPosition;

    //弹回坐标
    private Vector2 snapBackUpPosition;

    //弹回速度
    [SerializeField]
    private float snapBackSpeed = 500f;

    //弹回方向
    private eSnapBackDirection snapBackDirection;

    //容错值
    private float faultTolerance = 10f;

    //滚动区域初始位置
    private Vector2 beginPosition;

    //弹回开关
    private bool snapBackSwitch;

    #region Private

    /// <summary>
    /// 获取内容偏移
    /// </summary>
    private float GetOffsetX()
    {
        // With defaults: (3 - 2) * 220 + (-35) = 185, which UpdateListGraphics subtracts from the
        // full run of items to get the content length.
        return (maxVisibleItems - 2) * itemStride + offsetX;
    }

    #endregion

    #region Lifecycle

    /// <summary>
    /// Start
    /// </summary>
    void Start()
    {
        // Subscribed once for the component's lifetime; the handler only arms the snap-back that
        // LateUpdate runs.
        scrollableArea.OnMoveFinish += MoveFinish;
    }

	//初始化
    public void Initial(eChallengeType challengeType)
    {
        // Returns every active card to the pool and unsubscribes OnScroll before new data arrives,
        // so a pending server reply starts from an empty cache.
        ResetScrollable();

        //生成容器
        scrollableArea.enabled = false;
        // Disabling and re-enabling the scroll area makes Unity run any OnDisable and OnEnable it
        // defines again.
        scrollableArea.enabled = true;

        GetItemDatas(challengeType);
	}

    //初始化滚动区域
    void InitialScrollable()
    {
        // Remove all existing cached items
        if (cachedContentItems != null && cachedContentItems.Count > 0)
        {
            // Normally empty here because ResetScrollable has already cleared the cache; any
            // leftovers join the pool without being deactivated.
            foreach (var t in cachedContentItems)
            {
                unusedContentItems.Add(t);
            }
            cachedContentItems.Clear();
        }

        // Cards are created only once: the pool gets maxVisibleItems copies, the most the visible
        // window ever holds, and later loads reuse them.
        if (unusedContentItems == null || unusedContentItems.Count == 0)
        {
            if (itemPrefab == null)
            {
                itemPrefab = ResourcesManager.Instance.LoadObject("Prefab/Lobby/Challenge/Item");
            }

            for (int i = 0; i < maxVisibleItems; ++i)
            {
                GameObject g = Instantiate(itemPrefab);
                g.transform.parent = scrollableArea.contentContainer.transform;
                g.transform.localScale = Vector3.one;
                g.transform.localPosition = Vector2.zero;
                DoSetActive(g.transform, false);
                unusedContentItems.Add(g.transform);
            }
        }
        
        // Marks the cache as empty so the next UpdateListGraphics refills it from the current
        // offset.
        firstCachedItem = -1;

        previousOffset = 0f;
        firstVisibleItem = 0;

        newContentLength = 0f;
        lastVisibleItem = 0;

        UpdateListGraphics();
        // OnScroll is subscribed only after the list is built, and ResetScrollable's RemoveEvent
        // undoes it before the next load, so handlers do not stack.
        RegeditEvent();
    }

    //重置滚动区域数据
    void ResetScrollable()
    {
        //清除所有缓存
        if (cachedContentItems != null && cachedContentItems.Count > 0)
        {
            foreach (var t in cachedContentItems)
            {
                DoSetActive(t, false);
                unusedContentItems.Add(t);
            }
        }
        cachedContentItems.Clear();
        scrollableArea.ResetContentContainer();
        RemoveEvent();
    }

    //注册事件
    void RegeditEvent()
    {
        scrollableArea.OnScroll += OnScroll;
    }

    //移除事件
    void RemoveEvent()
    {
        scrollableArea.OnScroll -= OnScroll;
    }

    /// <summary>
    /// 更新
    /// </summary>
    void UpdateItem(Transform itemContent, int itemIndex)
    {
        // Cards sit at index * itemStride in the content container, e.g. index 3 at x = 660 with
        // the default stride of 220.
        itemContent.GetComponent<Lobby_ChallengeSelectQuestionTypeItem>().Initial(itemDatas[itemIndex]);
        itemContent.localPosition = new Vector3(itemIndex * itemStride, 0, 0);
    }

    /// <summary>
    /// 获取类型
    /// </summary>
    void GetItemDatas(eChallengeType challengeType)
    {
        if (itemDatas == null)
        {
            itemDatas = new List<Lobby_ChallengeSelectQuestionTypeBean>();
        }
        itemDatas.Clear();
        // Each call bumps the counter and the callback keeps its own copy, so only the reply to
        // the most recent request fills the list; itemDatas is cleared at once either way.
        int request = ++itemDatasRequest;

        if (challengeType == eChallengeType.Practice)
        {
            // Practice data is local, so the list is built synchronously, still inside this call.
            Initial(LocalData_QuestionTypeManager.GetQuestionTypes());
        }
        else
        {
            NetworkData_QuestionTypeManager.GetQuestionTypes(PlayerInfoManager.GetSelfPlayerInfo().GetPlayerId(), (questionTypeBeans) =>
            {
                if (request == itemDatasRequest) Initial(questionTypeBeans);
            });
        }
    }

    //初始化数据源
    void Initial(List<QuestionTypeBean> questionTypeBeans)
    {
        //构建不存在题型
        int _temp_typeCurrentLevel = -1;
        // Placeholders get level 0 if any real type has a level of 0 or more, else -1, which makes
        // their cards hide the level row.
        foreach (var _item in questionTypeBeans)
        {
            if (_item.currentLevel >= 0)
            {
                _temp_typeCurrentLevel = 0;
            }
        }

        //开头添加
        for (int i = 0; i < 1; i++)
        {
            Lobby_ChallengeSelectQuestionTypeBean _item = new Lobby_ChallengeSelectQuestionTypeBean();
            _item.typeId = string.Empty;
            _item.typeName = "暂未开放";
            _item.typeBrief = "暂未开放";
            _item.typeCurrentLevel = _temp_typeCurrentLevel;
            _item.typeMaxLevel = 0;
            _item.typeCurrentExperience = 0;
            _item.typeMaxExperience = 0;

            itemDatas.Add(_item);
        }

        //添加数据
        for (int i = 0; i < questionTypeBeans.Count; i++)
        {
            itemDatas.Add(GetQuestionType(questionTypeBeans[i]));
        }

        //结尾添加
        for (int i = 0; i < 1; i++)
        {
            Lobby_ChallengeSelectQuestionTypeBean _item = new Lobby_ChallengeSelectQuestionTypeBean();
            _item.typeId = string.Empty;
            _item.typeName = "暂未开放";
            _item.typeBrief = "暂未开放";
            _item.typeCurrentLevel = _temp_typeCurrentLevel;
            _item.typeMaxLevel = 0;
            _item.typeCurrentExperience = 0;
            _item.typeMaxExperience = 0;

            itemDatas.Add(_item);
        }

        //初始化容器
        InitialScrollable();
    }

    /// <summary>
    /// 获取类型实体
    /// </summary>
    Lobby_ChallengeSelectQuestionTypeBean GetQuestionType(QuestionTypeBean questionTypeBean)
    {
        Lobby_ChallengeSelectQuestionTypeBean _item = new Lobby_ChallengeSelectQuestionTypeBean();
        _item.typeId = questionTypeBean.typeId;
        _item.typeName = questionTypeBean.typeName;
        _item.typeBrief = questionTypeBean.typeBrief;
        _item.typeCurrentLevel = questionTypeBean.currentLevel;
        _item.typeMaxLevel = questionTypeBean.maxLevel;
        _item.typeCurrentExperience = questionTypeBean.currentExperience;
        _item.typeMaxExperience = questionTypeBean.maxExperience;
        
        return _item;
    }

    /// <summary>
    /// 滚轮滚动事件
    /// </summary>
    void OnScroll(tk2dUIScrollableArea scrollableArea)
    {
        UpdateListGraphics();
    }

    /// <summary>
    /// 更新容器中的图形显示
    /// </summary>
    void UpdateListGraphics()
    {
        // Converts the normalized scroll value to a pixel offset and to the first index it
        // reaches; e.g. offset 500 with stride 220 gives firstVisibleItem 2.
        previousOffset = scrollableArea.Value * (scrollableArea.ContentLength - scrollableArea.VisibleAreaLength);
        firstVisibleItem = Mathf.FloorToInt(previousOffset / itemStride);
        // Content length is entries times stride minus GetOffsetX: 7 entries give 1540 - 185 =
        // 1355; a result that is not positive becomes 15.
        newContentLength = itemDatas.Count * itemStride - GetOffsetX();
        newContentLength = newContentLength > 0 ? newContentLength : 15;

        // Only when the length changed: if the content is now shorter than the view, the scroll
        // resets and every card returns to the pool; the value is then recomputed from the saved
        // pixel offset, so the view keeps its position.
        if (!Mathf.Approximately(newContentLength, scrollableArea.ContentLength))
        {
            if (newContentLength < scrollableArea.VisibleAreaLength)
            {
                scrollableArea.Value = 0;
                for (int a = 0; a < cachedContentItems.Count; a++)
                {
                    DoSetActive(cachedContentItems[a], false);
                    unusedContentItems.Add(cachedContentItems[a]);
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

        //显示区域中最后一个数据的编号
        lastVisibleItem = Mathf.Min(firstVisibleItem + maxVisibleItems, itemDatas.Count);
        //从缓存区域中移除移出显示区域的数据
        while (firstCachedItem >= 0 && firstCachedItem < firstVisibleItem)
        {
            // The cache covers entries firstCachedItem up to firstCachedItem + Count - 1; cards
            // that scrolled off the front go back to the pool one by one, e.g. a window of 2 to 4
            // with the cache starting at 0 releases two cards.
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
        // Cards past lastVisibleItem are then trimmed from the back; an emptied cache is marked -1
        // so that it is refilled below.
        while (firstCachedItem >= 0 && (firstCachedItem + cachedContentItems.Count) > lastVisibleItem)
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

        //如果缓存区域为空，则将显示区域中数据加入缓存区
        if (firstCachedItem < 0)
        {
            // Empty cache: fill the window from the pool, with at most maxVisibleItems cards and
            // never past the end of the list.
            firstCachedItem = firstVisibleItem;

            int _end = Mathf.Min(firstCachedItem + maxVisibleItems, itemDatas.Count);
            for (int cachedItem = firstCachedItem; cachedItem < _end; ++cachedItem)
            {
                Transform g = unusedContentItems[0];
                cachedContentItems.Add(g);
                unusedContentItems.RemoveAt(0);

                UpdateItem(g, cachedItem);
                DoSetActive(g, true);
            }
        }
        else
        {
            //若缓存区前面缺失数据则加入
            while (firstCachedItem > firstVisibleItem)
            {
                // Otherwise grow the cache at either end until it covers firstVisibleItem up to
                // lastVisibleItem, taking cards from the front of the pool.
                firstCachedItem -= 1;
                Transform g = unusedContentItems[0];
                unusedContentItems.RemoveAt(0);
                cachedContentItems.Insert(0, g);
                UpdateItem(g, firstCachedItem);
                DoSetActive(g, true);
            }
            //若缓存区后面缺失数据则加入
            while ((firstCachedItem + cachedContentItems.Count) < lastVisibleItem)
            {
                Transform g = unusedContentItems[0];
                unusedContentItems.RemoveAt(0);
                UpdateItem(g, (firstCachedItem + cachedContentItems.Count));
                cachedContentItems.Add(g);
                DoSetActive(g, true);
            }
        }
    }

    /// <summary>
    /// 所有组件执行完毕后
    /// </summary>
    void LateUpdate()
    {
        // Runs after the other components' Update, so cards are scaled at the positions they
        // already moved to this frame.
        UpdateScale();

        if (snapBackSwitch)
        {
            UpdateSnapBack();
        }
    }

    /// <summary>
    /// 滚动完毕
    /// </summary>
    void MoveFinish()
    {
        // Only arms the snap; UpdateSnapBack clears the flag once the selected card is centred.
        snapBackSwitch = true;
    }
    
    /// <summary>
    /// 更新弹回动画
    /// </summary>
    void UpdateSnapBack()
    {
        // Nothing moves until a card is selected, and a frame whose direction is None only chooses
        // the direction.
        if (selectItem != null)
        {
            if (snapBackDirection == eSnapBackDirection.Left)
            {
                // The content moves at snapBackSpeed pixels per second until the selected item is
                // within faultTolerance of the centre X, -47 ± 10.
                scrollableArea.contentContainer.transform.localPosition = new Vector2(scrollableArea.contentContainer.transform.localPosition.x - Time.deltaTime * snapBackSpeed, scrollableArea.contentContainer.transform.localPosition.y);
            }
            else if (snapBackDirection == eSnapBackDirection.Right)
            {
                scrollableArea.contentContainer.transform.localPosition = new Vector2(scrollableArea.contentContainer.transform.localPosition.x + Time.deltaTime * snapBackSpeed, scrollableArea.contentContainer.transform.localPosition.y);
            }

            // World x is tested after the move, so the direction set here takes effect next frame;
            // a card left of -57 pushes the content right, and one right of -37 pushes it left.
            if (selectItem.transform.position.x > resourcesPositionX - faultTolerance && selectItem.transform.position.x < resourcesPositionX + faultTolerance)
            {
                snapBackDirection = eSnapBackDirection.None;
                snapBackSwitch = false;
            }
            else if (selectItem.transform.position.x < resourcesPositionX - faultTolerance)
            {
                snapBackDirection = eSnapBackDirection.Right;
            }
            else if (selectItem.transform.position.x > resourcesPositionX + faultTolerance)
            {
                snapBackDirection = eSnapBackDirection.Left;
            }

        }
    }

    /// <summary>
    /// 更新缩放效果
    /// </summary>
    void UpdateScale()
    {
        if (Input.GetMouseButtonDown(0))
        {
            previousSelectItem = selectItem;
            snapBackDownPosition = Input.mousePosition;
            beginPosition = scrollableArea.contentContainer.transform.localPosition;

        }
        else if (Input.GetMouseButtonUp(0))
        {
        }

        foreach (Transform _item in cachedContentItems)
        {
            //计算物体在缩放范围框内
            leftX = resourcesPositionX - scaleWidth;
            // With defaults the zone is -47 plus or minus 180, from -227 to 133 in world x.
            rightX = resourcesPositionX + scaleWidth;
            if (_item.position.x >= leftX && _item.position.x <= rightX)
            {
                //范围左侧
                if (_item.position.x < resourcesPositionX)
                {
                    // Scale rises toward the centre on both sides, from 0.8 at the edges to 0.98;
                    // e.g. x = -127 gives 0.8 + (227 - 127) * 0.001 = 0.9.
                    float _temp_scaleValue = minScale + (Mathf.Abs(leftX) - Mathf.Abs(_item.position.x)) * scaleRatio;
                    targetScale = new Vector2(_temp_scaleValue, _temp_scaleValue);

                }
                //范围右侧
                else if (_item.position.x > resourcesPositionX)
                {
                    // The right side mirrors this by distance to rightX: x = 33 gives 0.8 + 100 *
                    // 0.001 = 0.9.
                    float _temp_scaleValue = minScale + (Mathf.Abs(_item.position.x - rightX)) * scaleRatio;
                    targetScale = new Vector2(_temp_scaleValue, _temp_scaleValue);

                }
                //过了范围
                else
                {
                    // A card exactly on the centre line gets the peak scale, 0.8 + 180 * 0.001 =
                    // 0.98.
                    float _temp_scaleValue = minScale + scaleWidth * scaleRatio;
                    targetScale = new Vector2(_temp_scaleValue, _temp_scaleValue);

                }

                _item.localScale = targetScale;

                // Alpha is scale times 255, clamped to 150 to 255: 0.9 gives 229.5, so cards in
                // the zone range from about 204 to 250 while cards outside it get 150.
                targetAlpha = targetScale.x * maxAlpha;
                if (targetAlpha > maxAlpha)
                {
                    targetAlpha = maxAlpha;
                }
                if (targetAlpha < minAlpha)
                {
                    targetAlpha = minAlpha;
                }
                _item.GetComponent<Lobby_ChallengeSelectQuestionTypeItem>().SetAlpha(targetAlpha);
                // Cards in the zone use base layer 40 and cards outside it 30, so cards near the
                // centre draw over the rest.
                _item.GetComponent<Lobby_ChallengeSelectQuestionTypeItem>().SetLayer(maxLayer);

                if (selectItem != null)
                {
                    //当前项是否超过了当前选中的
                    if (selectItem.transform.localScale.x < _item.localScale.x && _item.gameObject.activeSelf)
                    {
                        selectItem = _item.gameObject;
                    }
                }
                else
                {
                    selectItem = _item.gameObject;
                }
            }
            //物体在外面时
            else
            {
                targetScale = new Vector2(minScale, minScale);

                _item.localScale = targetScale;

                targetAlpha = minAlpha;
                _item.GetComponent<Lobby_ChallengeSelectQuestionTypeItem>().SetAlpha(targetAlpha);
                _item.GetComponent<Lobby_ChallengeSelectQuestionTypeItem>().SetLayer(minLayer);
            }
        }
    }
    #endregion

    /// <summary>
    /// 设置激活
    /// </summary>
    void DoSetActive(Transform t, bool stateSwitch)
    {
        t.gameObject.SetActive(stateSwitch);
    }

    //刷新
    public void Refresh()
    {
        // Recomputes the window from the current scroll position without reloading the data.
        UpdateListGraphics();
    }

    //弹回方向
    private enum eSnapBackDirection
    {
        None,
        Left,
        Right
    }

    public string GetQuestionTypeId()
    {
        // Without a selection it falls back to entry 0, which Initial always makes the leading
        // placeholder.
        if (selectItem != null)
        {
            return selectItem.GetComponent<Lobby_ChallengeSelectQuestionTypeItem>().GetQuestionTypeId();
        }
        return itemDatas[0].typeId;
    }
}
