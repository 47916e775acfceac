using UnityEngine;

/// <summary>
/// PlayerPrefs的布尔值存取（1为真，0为假）
/// </summary>
public class iPlayerPrefs
{
    /// <summary>
    /// 获取布尔值，不存在时为false
    /// </summary>
    public static bool GetBool(string key)
    {
        return PlayerPrefs.GetInt(key) == 1;
    }

    /// <summary>
    /// 设置布尔值
    /// </summary>
    public static void SetBool(string key, bool value)
    {
        PlayerPrefs.SetInt(key, value ? 1 : 0);
    }
}
