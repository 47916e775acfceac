/*
 * Shows a carousel of outfits for one role, with one spawned outfit object per parent slot, a
 * swipe-driven clip that rotates the slots, and a price or use label for the outfit in front.
 * DressingRoomChange calls Initial, which resets the slots and the clip, orders the role's outfits
 * so the current one is first, and spawns one outfit under each parent. A mouse-down starts a
 * swipe, and on release LateUpdate runs LeftSlide or RightSlide. These respawn the hidden slot and
 * drive the clip forward or backward, and PauseAnimation stops the clip and refreshes the labels.
 * ButtonEvent then uses or buys the front outfit through network calls and updates local data.
 */
using UnityEngine;
using System.Collections.Generic;

public class Lobby_DressingRoomRoleManager : MonoBehaviour
{
    #region 约定区
	//========约定区(字典变量、委托、枚举放在此处)========//
    private enum eSlideDirection
    {
        Left,
        Right,
    }
    #endregion

    #region 参数区
	//========参数区========//
    //-------------实例-------------//
    public static Lobby_DressingRoomRoleManager Instance;

    [SerializeField]
    private Animation changeAnimation;
    [SerializeField]
    private AnimationClip animationClip;

    //-------------变量-------------//
    //最大长度
    private int maxLength;
    //下一个隐藏父级索引
    private int nextHideParentIndex;
    //隐藏服饰索引
    private int hideClotheIndex;
    //当前服饰索引
    private int currentClotheIndex;
    //按下位置
    private Vector2 downPosition;

    //-------------UI界面-------------//
    [SerializeField]
    private tk2dDynamicText textClotheName;
    [SerializeField]
    private tk2dDynamicText textClotheSkill;
    [SerializeField]
    private tk2dBaseSprite priceIcon;
    [SerializeField]
    private tk2dDynamicText textPrice;
    [SerializeField]
    private tk2dDynamicText textUse;

    //-------------Spine父级-------------//
    [SerializeField]
    private Transform[] spineParents;
    //-------------Spine父级-------------//
    private Vector3[] spineParentScales;
    //-------------Spine父级-------------//
    private Vector3[] spineParentPositions;
    //-------------服饰级-------------//
    [SerializeField]
    private GameObject[] spineClothes;

    //-------------开关-------------//
    //滑动开关
    private bool slideSwitch;
    //播放开关
    private bool playSwitch;
    //开始播放检测开关
    private bool initialPauseSwitch;

    //-------------变量-------------//
    //滑动方向
    private eSlideDirection slideDirection;
    //角色ID
    private string roleId;
    //服饰ID
    private string clotheId;
    //动画名称
    private string changeAnimationName = "ChangeClothe";

    //-------------数据-------------//
    [SerializeField]
    private List<ClotheBean> clotheBeans = new List<ClotheBean>();
    #endregion

    #region Unity周期
	//========Unity周期========//
    //========启动========//
    /// <summary>
    /// 此方法启动
    /// </summary>
    private void Awake()
    {
        // Each parent's local position and scale are cached before any clip moves them. Reset
        // restores from these arrays, so Awake has to run first and the arrays must match
        // spineParents in length.
        Instance = this;

        spineParentPositions = new Vector3[spineParents.Length];
        for (int i = 0; i < spineParents.Length; i++)
        {
            spineParentPositions[i] = spineParents[i].localPosition;
        }

        spineParentScales = new Vector3[spineParents.Length];
        for (int i = 0; i < spineParents.Length; i++)
        {
            spineParentScales[i] = spineParents[i].localScale;
        }
    }
    #endregion

    #region 方法区
	//========自定义========//

    #region 初始
    //========初始========//
    /// <summary>
    /// 初始
    /// </summary>
    private void Initial(string roleId)
    {
        // Clears the previous outfits and restores the clip and parent transforms before the new
        // role's outfits are spawned.
        Reset();

        this.roleId = roleId;
        slideSwitch = false;
        playSwitch = false;
        initialPauseSwitch = false;
        currentClotheIndex = 0;
        // Slot 2 starts as the hidden slot, matching the alpha-0 color given to index 2 below.
        nextHideParentIndex = 2;
        hideClotheIndex = 2;

        // Speed 0 is the idle state the slide methods test for, so swipes are accepted right after
        // setup.
        changeAnimation[changeAnimationName].speed = 0;
        clotheId = LocalData_RoleInfoManager.GetRoleInfo(roleId).currentClothe;

        //-------------获取格式排序后的服饰数据（以玩家当前选择的服饰为第一服饰）-------------//
        bool fixis = false;
        // This is the same two-pass rotation as the role list: outfits A, B, C with B current give
        // B, C, A. With no match, the list keeps its original order.
        var unlockClothes = LocalData_RoleClotheManager.CopyClothes(LocalData_RoleClotheManager.GetClothes(roleId));
        clotheBeans.Clear();
        for (int i = 0; i < unlockClothes.Count; i++)
        {
            if (unlockClothes[i].clotheId.Equals(clotheId))
            {
                fixis = true;
            }

            if (fixis)
            {
                clotheBeans.Add(unlockClothes[i]);
            }
        }
        fixis = false;
        for (int i = 0; i < unlockClothes.Count; i++)
        {
            if (unlockClothes[i].clotheId.Equals(clotheId))
            {
                fixis = true;
            }

            if (!fixis)
            {
                clotheBeans.Add(unlockClothes[i]);
            }
        }

        //-------------根据格式创建服饰-------------//
        spineClothes = new GameObject[spineParents.Length];
        // This is declared outside the loop, so when there are fewer outfits than parents, the
        // remaining parents reuse the last outfit id. For example, 2 outfits and 3 parents spawn
        // outfits 0, 1, 1.
        string tClotheId = string.Empty;
        for (int i = 0; i < spineParents.Length; i++)
        {
            if (i < clotheBeans.Count)
            {
                tClotheId = clotheBeans[i].clotheId;
            }

            GameObject clothe = CreateClothe(roleId, tClotheId, spineParents[i]);
            spineClothes[i] = clothe;

            // Slot 0 is the front outfit, drawn white on the nearest text layer. Slot 2 is hidden
            // with alpha 0 on the farthest layer, and any other slot is gray and opaque on the
            // layer in between.
            if (i == 0)
            {
                clothe.GetComponent<RoleInfo>().GetSpineIntegrationNativeAnimation().spineColor = Color.white;
                clothe.GetComponent<RoleInfo>().GetSpineIntegrationNativeAnimation().textLayer = -280;
            }
            else if (i == 2)
            {
                clothe.GetComponent<RoleInfo>().GetSpineIntegrationNativeAnimation().spineColor = new Color(0.62f, 0.62f, 0.62f, 0);
                clothe.GetComponent<RoleInfo>().GetSpineIntegrationNativeAnimation().textLayer = -300;
            }
            else
            {
                clothe.GetComponent<RoleInfo>().GetSpineIntegrationNativeAnimation().spineColor = new Color(0.62f, 0.62f, 0.62f, 1);
                clothe.GetComponent<RoleInfo>().GetSpineIntegrationNativeAnimation().textLayer = -290;
            }
        }

        SetClotheInfo(currentClotheIndex);
        // maxLength caps the index that ButtonEvent accepts.
        maxLength = clotheBeans.Count;
    }
    #endregion

    //========左滑动========//
    /// <summary>
    /// 左滑动
    /// </summary>
    private void LeftSlide()
    {
        // A non-zero speed means a slide is still running, so this swipe is ignored until
        // PauseAnimation sets the speed back to 0.
        if (changeAnimation[changeAnimationName].speed == 0)
        {
            slideDirection = eSlideDirection.Left;

            // The hidden slot is respawned before the clip runs, so the outfit that moves into
            // view is already in place.
            UpdateHideRoleByLeft();

            // The clip is started with Play only once per Initial; later slides resume it just by
            // changing its speed.
            if (!playSwitch)
            {
                playSwitch = true;

                changeAnimation.Play(changeAnimationName);
            }

            changeAnimation[changeAnimationName].speed = 1;

            SingletonManager<AudioManager>.Instance.Play(AudioContextManager.Lobby_ChangeRole);
        }
    }
    //========右滑动========//
    /// <summary>
    /// 右滑动
    /// </summary>
    private void RightSlide()
    {
        if (changeAnimation[changeAnimationName].speed == 0)
        {
            slideDirection = eSlideDirection.Right;

            UpdateHideRoleByRight();

            if (!playSwitch)
            {
                playSwitch = true;

                changeAnimation.Play(changeAnimationName);
            }

            // Negative speed runs the same clip backward, giving the opposite rotation.
            changeAnimation[changeAnimationName].speed = -1;

            SingletonManager<AudioManager>.Instance.Play(AudioContextManager.Lobby_ChangeRole);
        }
    }

    #region 隐藏角色更新
    //========向左更新隐藏角色========//
    /// <summary>
    /// 向左更新隐藏角色
    /// </summary>
    private void UpdateHideRoleByLeft()
    {
        // Advances the current outfit with wraparound, then fills the hidden slot with the outfit
        // after the new current one. For example, with 4 outfits and 3 slots after Initial,
        // current 0 becomes 1, the next outfit is 2, slot 2 respawns with outfit 2, and the hidden
        // slot moves to 0.
        currentClotheIndex++;
        if (currentClotheIndex >= clotheBeans.Count)
        {
            currentClotheIndex = 0;
        }

        int nextClotheIndex = currentClotheIndex + 1;
        if (nextClotheIndex >= clotheBeans.Count)
        {
            nextClotheIndex = 0;
        }

        // The old object in the slot is destroyed before its replacement is spawned under the same
        // parent.
        Destroy(spineClothes[nextHideParentIndex]);
        GameObject clothe = CreateClothe(roleId, clotheBeans[nextClotheIndex].clotheId, spineParents[nextHideParentIndex]);
        spineClothes[nextHideParentIndex] = clothe;

        nextHideParentIndex++;
        // The hidden slot index walks forward through the parents and wraps to 0.
        if (nextHideParentIndex >= spineParents.Length)
        {
            nextHideParentIndex = 0;
        }
    }
    //========向右更新隐藏角色========//
    /// <summary>
    /// 向右更新隐藏角色
    /// </summary>
    private void UpdateHideRoleByRight()
    {
        // Mirror of the left case: 0 wraps to Count-1. The backward clip brings the hidden slot to
        // the front, so it receives the new current outfit, then the hidden slot steps backward.
        currentClotheIndex--;
        if (currentClotheIndex < 0)
        {
            currentClotheIndex = clotheBeans.Count - 1;
        }

        Destroy(spineClothes[nextHideParentIndex]);
        GameObject clothe = CreateClothe(roleId, clotheBeans[currentClotheIndex].clotheId, spineParents[nextHideParentIndex]);
        spineClothes[nextHideParentIndex] = clothe;

        nextHideParentIndex--;
        if (nextHideParentIndex < 0)
        {
            nextHideParentIndex = spineParents.Length - 1;
        }
    }
    #endregion

    //========创建服饰========//
    /// <summary>
    /// 创建服饰
    /// </summary>
    private GameObject CreateClothe(string roleName, string clotheId, Transform clotheParent)
    {
        // Loads the prefab by a path built from the role and outfit ids, then parents it with unit
        // scale and zero local position so it sits exactly on the slot parent. Every spawned
        // outfit object gets the same name.
        GameObject clothe = ResourcesManager.Instance.GetObject("Prefab/Public/Spine/Role/" + roleName + "/" + clotheId);
        clothe.transform.SetParent(clotheParent);
        clothe.transform.localScale = Vector3.one;
        clothe.transform.localPosition = Vector3.zero;
        clothe.name = "Spine";

        return clothe;
    }
    //========播放暂停========//
    /// <summary>
    /// 播放暂停
    /// </summary>
    private void PauseAnimation()
    {
        // On the first pause after a right slide, only the flag is set and the clip keeps its
        // speed. Every other pause sets the speed to 0 and refreshes the labels. The flag becomes
        // true in both branches, so this skip happens at most once per Initial.
        if (!initialPauseSwitch && slideDirection == eSlideDirection.Right)
        {
            //右滑时播放到第一帧有自动暂停的情况则要先解决此问题
            initialPauseSwitch = true;
        }
        else
        {
            changeAnimation[changeAnimationName].speed = 0;

            SetClotheInfo(currentClotheIndex);
        }

        initialPauseSwitch = true;
    }
    //========鼠标按下========//
    /// <summary>
    /// 鼠标按下
    /// </summary>
    private void MouseDown()
    {
        // A new press is recorded only when no swipe is pending; LateUpdate clears the flag on
        // release.
        if (!slideSwitch)
        {
            slideSwitch = true;

            downPosition = ResolutionManager.GetMousePosition();
        }
    }

    #region update
    //========update========//
    /// <summary>
    /// update
    /// </summary>
    private void LateUpdate()
    {
        // On release of the left mouse button, a horizontal move of more than 100 units from the
        // press picks a slide. For example, a press at x 500 and a release at 350 give 150 and a
        // left slide, while a release at 450 gives 50 and nothing happens.
        if (Input.GetMouseButtonUp(0) && slideSwitch)
        {
            slideSwitch = false;

            if (ResolutionManager.GetMousePosition().x < downPosition.x)
            {
                if (Mathf.Abs(ResolutionManager.GetMousePosition().x - downPosition.x) > 100)
                {
                    LeftSlide();
                    // Returning here keeps the right-slide check from running for the same
                    // release.
                    return;
                }
            }
            if (ResolutionManager.GetMousePosition().x > downPosition.x)
            {
                if (Mathf.Abs(downPosition.x - ResolutionManager.GetMousePosition().x) > 100)
                {
                    RightSlide();
                }
            }
        }
    }
    #endregion

    #region UI
    //========设置服饰信息========//
    /// <summary>
    /// 设置服饰信息
    /// </summary>
    private void SetClotheInfo(int currentClotheIndex)
    {
        // Out-of-range indexes leave the labels unchanged, which includes the case of an empty
        // outfit list.
        if (currentClotheIndex >= 0 && currentClotheIndex < clotheBeans.Count)
        {
            textClotheName.SetText(clotheBeans[currentClotheIndex].clotheName);
            textClotheSkill.SetText(clotheBeans[currentClotheIndex].clotheSkill);

            // An unlocked outfit shows the use label, whose text depends on whether it is the
            // role's current outfit. A locked outfit shows the price icon and amount instead.
            if (IsUnlock(roleId, clotheBeans[currentClotheIndex].clotheId))
            {
                priceIcon.gameObject.SetActive(false);
                textPrice.gameObject.SetActive(false);
                textUse.gameObject.SetActive(true);

                if (IsUse(roleId, clotheBeans[currentClotheIndex].clotheId))
                {
                    textUse.SetText("已使用");
                }
                else
                {
                    textUse.SetText("使用");
                }
            }
            else
            {
                priceIcon.gameObject.SetActive(true);
                // The icon sprite name is built from the price type, so a Coin type gives
                // Icon_Coin.
                priceIcon.SetSprite("Icon_" + clotheBeans[currentClotheIndex].priceType);
                textPrice.gameObject.SetActive(true);
                textPrice.SetText(clotheBeans[currentClotheIndex].clothePrice.ToString());
                textUse.gameObject.SetActive(false);
            }
        }
    }
    #endregion

    #region 按钮事件
    //========按钮事件========//
    /// <summary>
    /// 按钮事件
    /// </summary>
    private void ButtonEvent()
    {
        // Acts only on a valid front index. An unlocked outfit that is not in use is equipped
        // through the server, and a locked one is bought if the matching currency covers the
        // price. An unlocked outfit already in use does nothing.
        if (currentClotheIndex >= 0 && currentClotheIndex < maxLength)
        {
            if (IsUnlock(roleId, clotheBeans[currentClotheIndex].clotheId))
            {
                if (!IsUse(roleId, clotheBeans[currentClotheIndex].clotheId))
                {
                    LoadingManager.Instance.Open();

                    NetworkData_ClotheManager.Use(PlayerInfoManager.GetSelfPlayerInfo().GetPlayerId(), roleId, GetClothes()[currentClotheIndex].clotheId, (stateCode) =>
                        {
                            LoadingManager.Instance.Close();

                            // Status 200 counts as success; any other code shows a failure prompt
                            // and changes no local data.
                            if (stateCode == 200)
                            {
                                //使用角色与玩家当前角色ID一致时则修改当前玩家的服饰Id
                                if (PlayerInfoManager.GetSelfPlayerInfo().GetPlayerRole().Equals(roleId))
                                {
                                    PlayerInfoManager.GetSelfPlayerInfo().SetPlayerClothe(GetClothes()[currentClotheIndex].clotheId);
                                }

                                //修改服饰数据
                                LocalData_RoleInfoManager.GetRoleInfo(roleId).currentClothe = GetClothes()[currentClotheIndex].clotheId;
                                //更新主界面当前使用的角色服
                                Lobby_RoleManager.Instance.UpdateRole(roleId, GetClothes()[currentClotheIndex].clotheId);
                                // Refreshes the labels so the use text switches to the in-use
                                // form.
                                SetClotheInfo(currentClotheIndex);
                                SingletonManager<PromptBoxManager>.Instance.Open(PromptIdManager.UseSuccess);
                            }
                            else
                            {
                                SingletonManager<PromptBoxManager>.Instance.Open(PromptIdManager.UseFailure);
                            }
                        });
                }
            }
            else
            {
                // Only the Coin and Diamond price types read a balance. Any other type leaves the
                // balance at 0, so the purchase goes ahead only when the price is 0 or less.
                int tHavePriceCount = 0;
                int tNeedPriceCount = clotheBeans[currentClotheIndex].clothePrice;

                if (clotheBeans[currentClotheIndex].priceType.Equals("Coin"))
                {
                    tHavePriceCount = NetworkData_CurrencyManager.GetCurrencys().coinCount;
                }
                else if (clotheBeans[currentClotheIndex].priceType.Equals("Diamond"))
                {
                    tHavePriceCount = NetworkData_CurrencyManager.GetCurrencys().diamondCount;
                }

                // For example, 300 coins against a price of 200 pass and the request is sent,
                // while 150 coins show the shortage prompt.
                if (tHavePriceCount >= tNeedPriceCount)
                {
                    LoadingManager.Instance.Open();

                    NetworkData_ClotheManager.Buy(PlayerInfoManager.GetSelfPlayerInfo().GetPlayerId(), roleId, GetClothes()[currentClotheIndex].clotheId, (stateCode) =>
                        {
                            LoadingManager.Instance.Close();

                            if (stateCode == 200)
                            {
                                //未解锁时则添加为已解锁
                                if (!IsUnlock(roleId, GetClothes()[currentClotheIndex].clotheId))
                                {
                                    // The id is added only when absent, so the unlocked list gets
                                    // no duplicate.
                                    LocalData_RoleInfoManager.GetRoleInfo(roleId).unlockPlayerClothes.Add(GetClothes()[currentClotheIndex].clotheId);
                                }
                                SetClotheInfo(currentClotheIndex);
                                SingletonManager<PromptBoxManager>.Instance.Open(PromptIdManager.BuySuccess);

                                if (clotheBeans[currentClotheIndex].priceType.Equals("Coin"))
                                {
                                    // The new balance uses the amounts read before the request:
                                    // 300 coins minus a price of 200 leaves 100.
                                    NetworkData_CurrencyManager.GetCurrencys().coinCount = tHavePriceCount - tNeedPriceCount;
                                }
                                else if (clotheBeans[currentClotheIndex].priceType.Equals("Diamond"))
                                {
                                    NetworkData_CurrencyManager.GetCurrencys().diamondCount = tHavePriceCount - tNeedPriceCount;
                                }
                                // Refreshes the banner's currency display after the local balance
                                // changes.
                                Lobby_BannerManager.Instance.UpdateCurrency(false);
                            }
                            else
                            {
                                SingletonManager<PromptBoxManager>.Instance.Open(PromptIdManager.BuyFailure);
                            }
                        });
                }
                else
                {
                    SingletonManager<PromptBoxManager>.Instance.Open(PromptIdManager.PriceShortage);
                }
            }
        }
    }
    #endregion
    #endregion

    #region 接口区
    //========接口========//
    #region 重置相关
    /// <summary>
    /// 变身
    /// </summary>
    public void DressingRoomChange(string roleId)
    {
        // This public entry rebuilds the whole carousel for the given role.
        Initial(roleId);
    }
    #endregion

    #region 数据相关
    //========获取服饰数据列表========//
    /// <summary>
    /// 获取服饰数据列表
    /// </summary>
    private List<ClotheBean> GetClothes()
    {
        return clotheBeans;
    }
    //========判断服饰是否解锁========//
    /// <summary>
    /// 此方法判断服饰是否解锁
    /// </summary>
    private bool IsUnlock(string roleId, string clotheId)
    {
        // Unlock and use state are read from local role data rather than from the outfit list, so
        // they reflect purchases and equips made in this panel.
        return LocalData_RoleInfoManager.GetRoleInfo(roleId).unlockPlayerClothes.Contains(clotheId);
    }
    //========判断服饰是否在使用========//
    /// <summary>
    /// 此方法判断服饰是否在使用
    /// </summary>
    private bool IsUse(string roleId, string clotheId)
    {
        return LocalData_RoleInfoManager.GetRoleInfo(roleId).currentClothe.Equals(clotheId);
    }
    #endregion

    #region 重置
    /// <summary>
    /// 此方法重置
    /// </summary>
    private void Reset()
    {
        // spineClothes is null before the first Initial, and entries may already be destroyed,
        // hence the checks.
        if (spineClothes != null)
        {
            foreach (GameObject item in spineClothes)
            {
                if (item != null)
                {
                    Destroy(item);
                }
            }
        }

        if (clotheBeans != null)
        {
            clotheBeans.Clear();
        }

        // Removing the clip and adding it again under the same name gives a fresh animation state
        // at its start with speed 1, which Initial then sets to 0.
        changeAnimation.RemoveClip(changeAnimationName);
        changeAnimation.AddClip(this.animationClip, changeAnimationName);

        //-------------重置Spine位置-------------//
        for (int i = 0; i < spineParents.Length; i++)
        {
            // Restores transforms the clip may have moved, using the values cached in Awake.
            spineParents[i].localPosition = spineParentPositions[i];
        }

        //-------------重置Spine缩放-------------//
        for (int i = 0; i < spineParents.Length; i++)
        {
            spineParents[i].localScale = spineParentScales[i];
        }
    }
    #endregion
    #endregion
}
