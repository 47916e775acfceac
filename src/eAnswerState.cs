/// <summary>
/// 答案状态
/// </summary>
public enum eAnswerState
{
    /// <summary>
    /// Normal is 0, so a default-initialized field reads as Normal.
    /// </summary>
    Normal,
    Correct,
    Wrong
}
