using UnityEngine;

/// <summary>
/// 功能：道具信息
/// </summary>
public class Lobby_PropStoreItem : MonoBehaviour 
{
    [SerializeField]
    private tk2dDynamicText textName;           // 名字

    [SerializeField]
    private tk2dBaseSprite propIcon;            // 道具图标

    [SerializeField]
    private tk2dDynamicText textCount;          // 数量

    [SerializeField]
    private Animation propAnimation;            // 道具动画组件

    [SerializeField]
    private Animation selectedAnimation;        // 选中时光圈动画组件

    /// <summary>
    /// The same bean object is held and changed by AddCount, so the shown count follows it.
    /// </summary>
    private LocalData_PropBean propBean;        // 道具信息



    #region 获取属性方法

    public LocalData_PropBean GetPropBean()
    {
        return propBean;
    }

    #endregion


    #region 提供外部方法

    /// <summary>
    /// 初始化方法
    /// </summary>
    public void Initial(LocalData_PropBean propBean)
    {
        this.propBean = propBean;


        // 显示名字
        textName.SetText(propBean.propName);

        // 显示图标
        propIcon.SetSprite(LocalData_ArticleManager.GetArticle(propBean.propId).articleImage);

        // 更新数量
        UpdateCount();
    }

    /// <summary>
    /// 选择事件
    /// </summary>
    private void SelectEvent()
    {
        // Selection is routed through the manager, which stops the other items' animations.
        Lobby_PropStoreManager.Instance.SelectEvent(this);
    }

    /// <summary>
    /// 播放动画
    /// </summary>
    public void PlayAnimation()
    {
        // 播放图标选中的动画
        propAnimation.Play("Selected");

        // 光雾播放出现的动画
        selectedAnimation.Play("Selected");
    }

    /// <summary>
    /// 停止动画
    /// </summary>
    public void StopAnimation()
    {
        // 播放图标默认的动画
        propAnimation.Play("Standby");

        // 光雾播放消失的动画
        selectedAnimation.Play("Standby");
    }

    /// <summary>
    /// 更新数量
    /// </summary>
    public void UpdateCount()
    {
        // 显示数量
        textCount.SetText(propBean.propCount.ToString());
    }

    /// <summary>
    /// 增加数量
    /// </summary>
    public void AddCount(int propCount)
    {
        // 增加数量
        propBean.propCount += propCount;

        // 更新数量
        UpdateCount();
    }
    #endregion

}
