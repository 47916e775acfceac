/// <summary>
/// 角色动画
/// </summary>
public enum eRoleAnimation
{
    // 待机动画
    Standby,

    // 胜利动画
    Victory,

    // 失败动画
    Failure,

    // 回答正确动画
    Correct,

    // 回答错误动画
    Wrong
}
