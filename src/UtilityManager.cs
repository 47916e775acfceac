using UnityEngine;

/// <summary>
/// All paths are const-concatenated from utilityByRoot, so changing the root moves every submenu;
/// each ends with a slash so callers can append an item name.
/// </summary>
public static class UtilityManager
{
    // 游戏工具支持
    public const string utilityByRoot = "游戏支持/";

    /// <summary>
    /// 公共相关组件。
    /// </summary>
    public const string utilityByPublic = utilityByRoot + "公共/";

    /// <summary>
    /// 个人使用的工具。
    /// </summary>
    public const string utilityByCmt = utilityByRoot + "王小明/";

    /// <summary>
    /// 2d2Tookit相关组件。
    /// </summary>
    public const string utilityByTk2d = utilityByRoot + "Tk2d/";

    /// <summary>
    /// 更新项目相关组件。
    /// </summary>
    public const string utilityByUpdateProject = utilityByRoot + "更新项目/";

    /// <summary>
    /// 小工具相关组件。
    /// </summary>
    public const string utilityByTools = utilityByRoot + "小工具/";

    /// <summary>
    /// 打包相关组件。
    /// </summary>
    public const string utilityByAssetBundles = utilityByRoot + "打包/";

    /// <summary>
    /// 宏定义。
    /// </summary>
    public const string utilityByDefine = utilityByRoot + "宏管理/";
}
