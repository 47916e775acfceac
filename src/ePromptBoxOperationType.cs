/// <summary>
/// 对话框操作类型
/// </summary>
public enum ePromptBoxOperationType
{
    /// <summary>
    /// 确认
    /// </summary>
    Confirm,

    /// <summary>
    /// 取消
    /// </summary>
    Cancel
}
