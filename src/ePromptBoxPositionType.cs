/// <summary>
/// 提示框位置类型
/// </summary>
public enum ePromptBoxPositionType
{
    /// <summary>
    /// 竖方向
    /// </summary>
    X,

    /// <summary>
    /// 横方向
    /// </summary>
    Y,

    /// <summary>
    /// 斜方向
    /// </summary>
    Z
}
