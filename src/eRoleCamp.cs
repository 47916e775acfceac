/// <summary>
/// 角色阵营
/// </summary>
public enum eRoleCamp
{
    /// <summary>
    /// 我方
    /// </summary>
    Our,

    /// <summary>
    /// 敌方
    /// </summary>
    Enemy
}
