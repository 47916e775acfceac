/// <summary>
/// 教程Id管理器
/// </summary>
public class CourseIdManager
{
    /// <summary>
    /// 双人对战类型
    /// </summary>
    public const string Course_1 = "1";
    /// <summary>
    /// 主界面闯关类型
    /// </summary>
    public const string Course_4 = "4";
    /// <summary>
    /// 对战界面教程类型
    /// </summary>
    public const string Course_6 = "6";
    /// <summary>
    /// 道具管理器类型
    /// </summary>
    public const string Course_7 = "7";
}
