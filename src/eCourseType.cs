/// <summary>
/// 课程类型
/// </summary>
public enum eCourseType
{
    /// <summary>
    /// Implicit ordinals: PVE is 0 and PVP is 1.
    /// </summary>
    PVE,
    PVP
}
