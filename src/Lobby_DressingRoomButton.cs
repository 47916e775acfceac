/*
 * A role portrait button in the dressing room: it stores its role, shows the sprite named Photo_
 * plus the role id, forwards clicks to Lobby_DressingRoomManager with itself, and toggles its
 * selection light.
 */
using UnityEngine;

/// <summary>
/// 换装界面-角色按钮
/// </summary>
public class Lobby_DressingRoomButton : MonoBehaviour 
{
    //角色图片
    [SerializeField]
    private tk2dBaseSprite rolePhoto;

    //选中灯光
    [SerializeField]
    private GameObject selectedLight;

    //角色信息
    private RoleInfoBean roleInfoBean;

    //获取角色信息
    public RoleInfoBean GetRoleInfoBean()
    {
        return roleInfoBean;
    }

    //初始化
    public void Initial(RoleInfoBean roleInfoBean)
    {
        this.roleInfoBean = roleInfoBean;
        rolePhoto.SetSprite("Photo_" + roleInfoBean.roleId);
    }

    //选择事件
    void SelectEvent()
    {
        Lobby_DressingRoomManager.Instance.SelectEvent(this);
    }

    //设置点击状态
    public void SetSelectedState(bool selectedSwitch)
    {
        selectedLight.SetActive(selectedSwitch);
    }
}
