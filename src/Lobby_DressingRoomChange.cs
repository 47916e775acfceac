/*
 * Plays a role-switch transition in the dressing room, then asks the role manager to rebuild the
 * outfits for the chosen role. Initial does nothing when the role matches the cached one. With the
 * transition on, it starts the clip and blocks further clicks until the clip's end event calls
 * DressingRoomChangeFinish. Reset clears the cached role, so the next Initial always acts.
 */
using UnityEngine;
using System;

public class Lobby_DressingRoomChange : MonoBehaviour
{
    #region 约定区
	//========约定区(字典变量、委托、枚举放在此处)========//

    #endregion

    #region 参数区
	//========参数区========//
    [SerializeField]
    private Animation dressingRoomChange;

    //-------------变量-------------//
    //角色ID
    private string roleId;
    //动画名称
    private string animationName = "ChangeDressingRoom";
    //播放完成开关
    private bool playFinishSwitch = true;
    #endregion

    #region Unity周期
	//========Unity周期========//

    #endregion

    #region 方法区
	//========自定义========//
    /// <summary>
    /// 初始
    /// </summary>
    public void Initial(string roleId, bool changeAnimationSwitch)
    {
        // Repeating the cached role does nothing, so clicking the selected button again neither
        // replays the clip nor rebuilds outfits.
        if ((string.IsNullOrEmpty(this.roleId) || !this.roleId.Equals(roleId)))
        {
            this.roleId = roleId;

            if (changeAnimationSwitch)
            {
                dressingRoomChange.Play(animationName);
                // This flag is cleared here and set again by DressingRoomChangeFinish, and
                // IsCanChange reports it to the room manager.
                playFinishSwitch = false;
            }
            else
            {
                DressingRoomChange();
            }
        }
    }

    //========变身========//
    /// <summary>
    /// 变身
    /// </summary>
    private void DressingRoomChange()
    {
        if (Lobby_DressingRoomRoleManager.Instance != null)
        {
            Lobby_DressingRoomRoleManager.Instance.DressingRoomChange(roleId);
        }
        else
        {
            // If the role manager has not run Awake yet, the change is retried once after 0.1
            // seconds.
            CountdownManager.Instance.StartCountdown(0.1f, () =>
            {
                Lobby_DressingRoomRoleManager.Instance.DressingRoomChange(roleId);
            });
        }
    }
    //========变身播放完成========//
    /// <summary>
    /// 变身播放完成
    /// </summary>
    private void DressingRoomChangeFinish()
    {
        // The clip's end event lets clicks through again.
        playFinishSwitch = true;
    }
    //========判断是否播放变身动画========//
    /// <summary>
    /// 是否能变身
    /// </summary>
    public bool IsCanChange()
    {
        return playFinishSwitch;
    }
    //========重置========//
    /// <summary>
    /// 重置
    /// </summary>
    public void Reset()
    {
        // Emptying the cached role makes the next Initial pass the comparison, even for the same
        // role.
        roleId = string.Empty;
        playFinishSwitch = true;
        dressingRoomChange.Stop(animationName);
    }
    #endregion
}
