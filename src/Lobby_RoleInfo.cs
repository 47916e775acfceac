/*
 * Shows a role's name, level and experience bar. SetInfo stores the bean and plays the ChangeInfo
 * clip. UpdateInfo copies the stored bean into the labels and bar, and does nothing while no bean
 * has been set.
 */
using UnityEngine;

/// <summary>
/// 主界面角色信息管理器
/// </summary>
public class Lobby_RoleInfo : MonoBehaviour
{
    private Animation nameAnimation;

    #region 名称
    [SerializeField]
    private tk2dDynamicText textName;
    #endregion

    #region 等级
    [SerializeField]
    private tk2dDynamicText textLevel;
    #endregion
    #region 经验进度条
    [SerializeField]
    private tk2dUIProgressBar progressExperience;
    #endregion

    private RoleInfoBean roleInfoBean;

    public void SetInfo(RoleInfoBean roleInfoBean)
    {
        this.roleInfoBean = roleInfoBean;
        // The Animation component is looked up on first use and then cached.
        if (nameAnimation == null)
            nameAnimation = GetComponent<Animation>();
        nameAnimation.Play("ChangeInfo");
    }

    private void UpdateInfo()
    {
        if (roleInfoBean != null)
        {
            textName.SetText(roleInfoBean.roleName);
            textLevel.SetText("lv" + roleInfoBean.currentLevel);
            // Both values must be positive, which rules out division by zero; 30 of 120 gives
            // 0.25, and anything else empties the bar.
            if (roleInfoBean.currentExperience > 0 && roleInfoBean.maxExperience > 0)
            {
                progressExperience.Value = roleInfoBean.currentExperience * 1.0f / (roleInfoBean.maxExperience * 1.0f);
            }
            else
            {
                progressExperience.Value = 0;
            }
        }
    }
}
