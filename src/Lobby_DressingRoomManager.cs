/*
 * Builds the role selection list each time the dressing room is shown. It reorders the role data
 * so the player's current role comes first, binds one button per role, resets the transition
 * component and selects the first button without animation. Clicks go through SelectEvent, which
 * ignores input while a transition is playing. Otherwise it marks the clicked role's button and
 * hands the role to the transition component, or shows a prompt when the role is locked.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class Lobby_DressingRoomManager : MonoBehaviour
{
    #region 约定区
	//========约定区(字典变量、委托、枚举放在此处)========//
    
    #endregion

    #region 参数区
	//========参数区========//
    //-------------实例-------------//
    public static Lobby_DressingRoomManager Instance;

    [SerializeField]
    private Lobby_DressingRoomButton[] buttonRoles;
    [SerializeField]
    private Lobby_DressingRoomChange dressingRoomChange;

    //-------------变量-------------//
    //角色数据
    private List<RoleInfoBean> roleInfos = new List<RoleInfoBean>();
    #endregion

    #region Unity周期
	//========Unity周期========//
    //========启动========//
    /// <summary>
    /// 此方法启动
    /// </summary>
    private void Awake()
    {
        // Other components reach this panel through the static Instance, which holds whichever
        // object ran Awake last.
        Instance = this;
    }
    //========显示========//
    /// <summary>
    /// 此方法显示
    /// </summary>
    private void OnEnable()
    {
        // This runs on every enable, so the list and selection are rebuilt whenever the panel
        // reopens.
        Initial();
    }
    #endregion

    #region 方法区
	//========自定义========//

    #region 初始
    //========初始========//
    /// <summary>
    /// 初始
    /// </summary>
    private void Initial()
    {
        string roleId = PlayerInfoManager.GetSelfPlayerInfo().GetPlayerRole();

        //-------------获取格式排序后的角色数据（以玩家当前选择的角色为第一角色）-------------//
        bool fixis = false;
        // Two passes rotate the list so it starts at the current role: roles A, B, C, D with C
        // current give C, D, A, B. If no role matches, the first pass adds nothing and the second
        // adds all roles in their original order.
        var unlockRoleInfos = LocalData_RoleInfoManager.CopyRoleInfos(LocalData_RoleInfoManager.GetRoleInfos());
        roleInfos.Clear();
        for (int i = 0; i < unlockRoleInfos.Count; i++)
        {
            if (unlockRoleInfos[i].roleId.Equals(roleId))
            {
                fixis = true;
            }

            if (fixis)
            {
                roleInfos.Add(unlockRoleInfos[i]);
            }
        }
        fixis = false;
        for (int i = 0; i < unlockRoleInfos.Count; i++)
        {
            if (unlockRoleInfos[i].roleId.Equals(roleId))
            {
                fixis = true;
            }

            if (!fixis)
            {
                roleInfos.Add(unlockRoleInfos[i]);
            }
        }
        // Buttons beyond the role count are hidden, and the earlier ones receive roles in the
        // rotated order.
        for (int i = 0; i < buttonRoles.Length; i++)
        {
            if (i < roleInfos.Count)
            {
                buttonRoles[i].gameObject.SetActive(true);
                buttonRoles[i].Initial(roleInfos[i]);
            }
            else
            {
                buttonRoles[i].gameObject.SetActive(false);
            }
        }

        dressingRoomChange.Reset();
        // After the rotation, button 0 holds the current role, so this shows it without the
        // transition clip.
        SelectEvent(buttonRoles[0], false);
    }
    #endregion

    //========选择事件========//
    /// <summary>
    /// 选择事件
    /// </summary>
    public void SelectEvent(Lobby_DressingRoomButton roomButton)
    {
        SelectEvent(roomButton, true);
    }
    /// <summary>
    /// 选择事件
    /// </summary>
    public void SelectEvent(Lobby_DressingRoomButton roomButton, bool changeAnimationSwitch)
    {
        // Clicks that arrive while a transition is playing are dropped.
        if (dressingRoomChange.IsCanChange())
        {
            var clickRoleId = roomButton.GetRoleInfoBean().roleId;

            if (LocalData_RoleInfoManager.GetRoleInfo(clickRoleId).isUnlock)
            {
                foreach (Lobby_DressingRoomButton item in buttonRoles)
                {
                    if (roomButton != null)
                    {
                        // Buttons beyond the role list were never given a role.
                        if (item != null && item.GetRoleInfoBean() != null)
                            item.SetSelectedState(item.GetRoleInfoBean().roleId.Equals(clickRoleId));
                    }
                }

                dressingRoomChange.Initial(roomButton.GetRoleInfoBean().roleId, changeAnimationSwitch);
            }
            else
            {
                SingletonManager<PromptBoxManager>.Instance.Open(PromptIdManager.NotUnlock);
            }
        }
    }
    #endregion
}
