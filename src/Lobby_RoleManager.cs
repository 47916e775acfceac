/*
 * Runs the lobby's role carousel: a swipe switches the selected role by playing the ChangeRole
 * clip forward or backward and writes the choice to the player info. OnEnable calls Initial, which
 * resets state, orders the role list so the player's current role comes first and spawns one spine
 * model per parent slot. MouseDown records the press and LateUpdate measures the release.
 * LeftSlide and RightSlide start the clip and move currentIndex; PauseAnimation stops the clip and
 * commits the role. A clip speed of 0 marks the carousel as idle.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 主界面角色动画管理器
/// </summary>
public class Lobby_RoleManager : MonoBehaviour
{
    public static Lobby_RoleManager Instance;

    [SerializeField]
    private Animation changeAnimation;
    [SerializeField]
    private AnimationClip animationClip;
    /// <summary>
    /// State name used for every speed change and for the RemoveClip and AddClip pair in Reset.
    /// </summary>
    private string changeAnimationName = "ChangeRole";
    /// <summary>
    /// 最大角色定位（从0开始）
    /// </summary>
    private int maxLength;
    [SerializeField]
    /// <summary>
    /// 当前角色定位（从0开始）
    /// </summary>
    private int currentIndex = 0;
    [SerializeField]
    /// <summary>
    /// 初始化角色定位（从0开始）
    /// </summary>
    private int initialIndex = 0;

    /// <summary>
    /// 滑动方向
    /// </summary>
    private enum eSlideDirection
    {
        /// <summary>
        /// 向左滑动
        /// </summary>
        Left,
        /// <summary>
        /// 向右滑动
        /// </summary>
        Right
    }

    private List<RoleInfoBean> roleInfos = new List<RoleInfoBean>();

    /// <summary>
    /// Pointer position of the press that began the current swipe; it is read only while
    /// slideSwitch is true.
    /// </summary>
    private Vector2 downPosition;

    [SerializeField]
    private Lobby_RoleInfo roleInfo;

    /// <summary>
    /// True between a MouseDown and the next left-button release, so LateUpdate reacts only to
    /// releases of presses that MouseDown saw.
    /// </summary>
    private bool slideSwitch;

    [SerializeField]
    private GameObject changeRolePrompt;
    /// <summary>
    /// Local copy of the stored changed-role flag, read in Initial; while it is false, each slide
    /// writes true to LocalDataManager.
    /// </summary>
    private bool changeRoleSwitch;

    [SerializeField]
    private Transform[] spineParents;
    /// <summary>
    /// Parent positions and scales captured in Awake, so Reset can put the slots back in place.
    /// </summary>
    private Vector3[] spineParentScales;
    private Vector3[] spineParentPositions;
    [SerializeField]
    private GameObject[] spineRoles;

    /// <summary>
    /// Set once ChangeRole has been started with Play; after that, slides only change the clip
    /// speed to resume it.
    /// </summary>
    private bool playSwitch;

    /// <summary>
    /// 初始暂停开关（向右滑动时，最后一个会出现闪动的情况）
    /// </summary>
    private bool initialPauseSwitch;

    private eSlideDirection slideDirection;

    private void Awake()
    {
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

    private void OnEnable()
    {
        Initial();
    }

    /// <summary>
    /// 初始化
    /// </summary>
    public void Initial()
    {
        // Reset reads the arrays Awake fills; Unity runs Awake before OnEnable, so the first
        // Initial has them.
        Reset();

        slideSwitch = false;
        changeRoleSwitch = false;
        playSwitch = false;
        initialPauseSwitch = false;
        maxLength = 3;
        currentIndex = 0;
        initialIndex = 0;
        // Speed 0 is the idle state that LeftSlide and RightSlide require before they act.
        changeAnimation[changeAnimationName].speed = 0;

        string roleName = PlayerInfoManager.GetSelfPlayerInfo().GetPlayerRole();
        string clotheId = LocalData_RoleInfoManager.GetRoleInfo(roleName).currentClothe;

        DebugManager.Log("初始化主界面角色：角色Id：" + roleName + " 衣服Id：" + clotheId);

        bool startImport = false;

        List<RoleInfoBean> tempRoleInfos = LocalData_RoleInfoManager.CopyRoleInfos(LocalData_RoleInfoManager.GetRoleInfos());

        roleInfos.Clear();

        // The two passes rotate the list so the current role comes first while keeping the order:
        // for A, B, C, D with C current, the first pass adds C and D and the second adds A and B,
        // giving C, D, A, B.
        for (int i = 0; i < tempRoleInfos.Count; i++)
        {
            if (tempRoleInfos[i].roleId.Equals(roleName))
                startImport = true;
            if (startImport)
                roleInfos.Add(tempRoleInfos[i]);
        }

        startImport = false;

        for (int i = 0; i < tempRoleInfos.Count; i++)
        {
            if (tempRoleInfos[i].roleId.Equals(roleName))
                startImport = true;
            if (!startImport)
                roleInfos.Add(tempRoleInfos[i]);
        }

        // One model per parent slot, taken from roleInfos in order, so roleInfos needs at least as
        // many roles as spineParents. Slot 0 is full colour at layer -380, slot 2 is grey with
        // alpha 0 at -400, and any other slot is opaque grey at -390.
        spineRoles = new GameObject[spineParents.Length];
        for (int i = 0; i < spineParents.Length; i++)
        {
            GameObject spineRole = CreateRole(roleInfos[i].roleId, LocalData_RoleInfoManager.GetRoleInfo(roleInfos[i].roleId).currentClothe, spineParents[i]);
            spineRoles[i] = spineRole;
            if (i == 0)
            {
                spineRole.GetComponent<RoleInfo>().GetSpineIntegrationNativeAnimation().spineColor = Color.white;
                spineRole.GetComponent<RoleInfo>().GetSpineIntegrationNativeAnimation().textLayer = -380;
            }
            else if (i == 2)
            {
                spineRole.GetComponent<RoleInfo>().GetSpineIntegrationNativeAnimation().spineColor = new Color(0.62f, 0.62f, 0.62f, 0);
                spineRole.GetComponent<RoleInfo>().GetSpineIntegrationNativeAnimation().textLayer = -400;
            }
            else
            {
                spineRole.GetComponent<RoleInfo>().GetSpineIntegrationNativeAnimation().spineColor = new Color(0.62f, 0.62f, 0.62f, 1);
                spineRole.GetComponent<RoleInfo>().GetSpineIntegrationNativeAnimation().textLayer = -390;
            }
        }

        changeRoleSwitch = LocalDataManager.GetChangeRoleSwitch();
        CheckChangeRolePrompt();

        SetRoleName(currentIndex);
    }

    private GameObject CreateRole(string roleName, string clotheId, Transform clotheParent)
    {
        // Loads by role and clothe id under Prefab/Public/Spine/Role, then reparents the object
        // with zero offset and unit scale and renames it Spine.
        GameObject clothe = ResourcesManager.Instance.GetObject("Prefab/Public/Spine/Role/" + roleName + "/" + clotheId);
        clothe.transform.SetParent(clotheParent);
        clothe.transform.localScale = Vector3.one;
        clothe.transform.localPosition = Vector3.zero;
        clothe.name = "Spine";
        return clothe;
    }

    private void LeftSlide()
    {
        // Ignored while the clip runs at nonzero speed, so a swipe made during a switch is
        // dropped, not queued.
        if (changeAnimation[changeAnimationName].speed == 0)
        {
            slideDirection = eSlideDirection.Left;
            if (!playSwitch)
            {
                playSwitch = true;
                changeAnimation.Play(changeAnimationName);
            }
            changeAnimation[changeAnimationName].speed = 1;

            // Forward wraps from 3 to 0; RightSlide wraps below 0 to maxLength, so 0 goes to 3.
            currentIndex++;
            if (currentIndex > 3)
            {
                currentIndex = 0;
            }
            if (!changeRoleSwitch)
            {
                LocalDataManager.SetChangeRoleSwitch(true);
            }
            CheckChangeRolePrompt();

            SingletonManager<AudioManager>.Instance.Play(AudioContextManager.Lobby_ChangeRole);
        }
    }

    private void RightSlide()
    {
        if (changeAnimation[changeAnimationName].speed == 0)
        {
            slideDirection = eSlideDirection.Right;
            if (!playSwitch)
            {
                playSwitch = true;
                changeAnimation.Play(changeAnimationName);
            }
            changeAnimation[changeAnimationName].speed = -1;

            currentIndex--;
            if (currentIndex < 0)
            {
                currentIndex = maxLength;
            }

            if (!changeRoleSwitch)
            {
                LocalDataManager.SetChangeRoleSwitch(true);
            }
            CheckChangeRolePrompt();

            SingletonManager<AudioManager>.Instance.Play(AudioContextManager.Lobby_ChangeRole);
        }
    }

    private void PauseAnimation()
    {
        // The first pause reached while sliding right is skipped and the reverse clip runs on;
        // every later pause stops the clip and commits currentIndex.
        if (!initialPauseSwitch && slideDirection == eSlideDirection.Right)
        {
            initialPauseSwitch = true;
        }
        else
        {
            changeAnimation[changeAnimationName].speed = 0;
            SetRoleName(currentIndex);
            SetSpine(currentIndex);
        }

        initialPauseSwitch = true;
    }

    private void MouseDown()
    {
        if (!slideSwitch)
        {
            slideSwitch = true;
            downPosition = ResolutionManager.GetMousePosition();
        }
    }

    /// <summary>
    /// Example with the 100-unit threshold in ResolutionManager coordinates: a press at x 500
    /// released at 350 moves 150 left and calls LeftSlide. A release at 450 moves only 50 and does
    /// nothing, though slideSwitch is still cleared.
    /// </summary>
    private void LateUpdate()
    {
        if (Input.GetMouseButtonUp(0))
        {
            if (slideSwitch)
            {
                slideSwitch = false;

                if (ResolutionManager.GetMousePosition().x < downPosition.x)
                {
                    if (Mathf.Abs(ResolutionManager.GetMousePosition().x - downPosition.x) > 100)
                        LeftSlide();
                }
                if (ResolutionManager.GetMousePosition().x > downPosition.x)
                {
                    if (Mathf.Abs(downPosition.x - ResolutionManager.GetMousePosition().x) > 100)
                        RightSlide();
                }
            }
        }
    }

    /// <summary>
    /// 设置角色名称
    /// </summary>
    /// <param name="currentIndex"></param>
    private void SetRoleName(int currentIndex)
    {
        if (currentIndex >= 0 && currentIndex <= maxLength)
        {
            roleInfo.SetInfo(GetRoleInfos()[currentIndex]);
        }
    }

    private void SetSpine(int currentIndex)
    {
        if (currentIndex >= 0 && currentIndex <= maxLength)
        {
            // Writes the selected role and its current clothe to the player info, then refreshes
            // the banner portrait, so Lobby_BannerManager.Instance must be set.
            PlayerInfoManager.GetSelfPlayerInfo().SetPlayerRole(GetRoleInfos()[currentIndex].roleId);
            PlayerInfoManager.GetSelfPlayerInfo().SetPlayerClothe(LocalData_RoleInfoManager.GetRoleInfo(GetRoleInfos()[currentIndex].roleId).currentClothe);

            Lobby_BannerManager.Instance.SetPlayerPhoto("Photo_" + PlayerInfoManager.GetSelfPlayerInfo().GetPlayerRole());

            DebugManager.Log("当前角色：" + GetRoleInfos()[currentIndex].roleId);
        }      
    }

    private void CheckChangeRolePrompt()
    {
        // Reads the stored flag, not changeRoleSwitch, so the prompt hides right after the first
        // slide stores true.
        changeRolePrompt.SetActive(!LocalDataManager.GetChangeRoleSwitch());
    }

    private List<RoleInfoBean> GetRoleInfos()
    {
        return roleInfos;
    }

    /// <summary>
    /// 更新角色信息
    /// </summary>
    public void UpdateRole(string roleId, string clotheId)
    {
        // Rebuilds the model of the matching role in its slot and keeps the old model's text
        // layer, or uses -280 when the slot is empty; slot i matches roleInfos[i] because Initial
        // filled them in that order.
        if (roleInfos != null)
        {
            for (int i = 0; i < roleInfos.Count; i++)
            {
                if (roleInfos[i].roleId.Equals(roleId))
                {
                    int textLayer = -280;
                    if (spineRoles[i] != null)
                    {
                        textLayer = (int)spineRoles[i].GetComponent<tk2dSpineIntegrationNativeAnimation>().textLayer;
                        Destroy(spineRoles[i]);
                    }
                    GameObject spineRole = CreateRole(roleId, clotheId, spineParents[i]);
                    spineRole.GetComponent<tk2dSpineIntegrationNativeAnimation>().textLayer = textLayer;
                    spineRoles[i] = spineRole;
                }
            }
        }
    }

    private void Reset()
    {
        if (spineRoles != null)
        {
            foreach (var item in spineRoles)
            {
                if (item != null)
                {
                    Destroy(item);
                }
            }
        }

        if (roleInfos != null)
            roleInfos.Clear();

        // Removing and re-adding the clip under the same name gives the next Initial a fresh
        // animation state.
        changeAnimation.RemoveClip(changeAnimationName);
        changeAnimation.AddClip(animationClip, changeAnimationName);

        // Restores the slot transforms captured in Awake.
        for (int i = 0; i < spineParents.Length; i++)
        {
            spineParents[i].localPosition = spineParentPositions[i];
        }
        for (int i = 0; i < spineParents.Length; i++)
        {
            spineParents[i].localScale = spineParentScales[i];
        }
    }
}
