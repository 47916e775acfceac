/// <summary>
/// 提示框类型
/// </summary>
public enum ePromptBoxType
{
    /// <summary>
    /// 自动消失
    /// </summary>
    AutomaticallyDisappear,

    /// <summary>
    /// 询问
    /// </summary>
    Ask,

    /// <summary>
    /// 询问-二次确认
    /// </summary>
    AskByConfirm,

    /// <summary>
    /// 文章-二次确认
    /// </summary>
    ArticleByConfirm
}
