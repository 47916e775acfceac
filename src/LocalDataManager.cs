/// <summary>
/// Persists player settings and state as PlayerPrefs entries, with each getter and setter pair
/// reading and writing one fixed key, and boolean flags going through iPlayerPrefs. Initial writes
/// the default values for a fresh start. GetInitialSwitch and SetInitialSwitch hold a separate flag
/// that Initial does not set, so whatever calls Initial has to record that step itself. The Clear
/// overloads wipe all stored preferences, and the overload taking a flag restores only that flag
/// afterwards. PlayerPrefs reads of keys that were never written return PlayerPrefs defaults: 0 for
/// volumes and scores and an empty string for text.
/// </summary>
public class LocalDataManager
{
    /// <summary>
    /// 初始化
    /// </summary>
    public static void Initial()
    {
        // Both volumes start at 1. Without this call, GetMusicVolume and GetAudioVolume would
        // return 0, because PlayerPrefs.GetFloat falls back to 0 for a missing key.
        SetMusicVolume(1);
        SetAudioVolume(1);
        SetUpdateAssetBundles(string.Empty);
        SetVerificationCode(string.Empty);
        SetPhoneNumber(string.Empty);
        SetEndlessBestScore(0);
        // Both course types start enabled, so GetCourseSwitch() returns true right after Initial.
        SetCourseSwitch(eCourseType.PVE, true);
        SetCourseSwitch(eCourseType.PVP, true);
        // The change-role flag starts off. Neither question version key is written here, so after
        // a Clear they read back as empty strings from PlayerPrefs.GetString.
        SetChangeRoleSwitch(false);
    }

    #region auto

    /// <summary>
    /// 获取初始化标记
    /// </summary>
    /// <returns></returns>
    public static bool GetInitialSwitch()
    {
        return iPlayerPrefs.GetBool("InitialSwitch");
    }

    /// <summary>
    /// 设置初始化标记
    /// </summary>
    /// <returns></returns>
    public static void SetInitialSwitch(bool tValue)
    {
        iPlayerPrefs.SetBool("InitialSwitch", tValue);
    }

    /// <summary>
    /// 清除数据
    /// </summary>
    /// <returns></returns>
    public static void Clear()
    {
        // Removes every PlayerPrefs key of the application, including the volumes, versions, phone
        // number, verification code, best score and any key written through SetValue.
        UnityEngine.PlayerPrefs.DeleteAll();
    }

    /// <summary>
    /// 清除数据
    /// </summary>
    /// <param name="initialSwitch">是否重置初始化标记</param>
    public static void Clear(bool initialSwitch)
    {
        // DeleteAll must run first, because setting the flag before it would erase the flag along
        // with everything else.
        UnityEngine.PlayerPrefs.DeleteAll();
        SetInitialSwitch(initialSwitch);
    }

    /// <summary>
    /// 获取音乐音量
    /// </summary>
    /// <returns></returns>
    public static float GetMusicVolume()
    {
        return UnityEngine.PlayerPrefs.GetFloat("musicVolume");
    }

    /// <summary>
    /// 设置音乐音量
    /// </summary>
    public static void SetMusicVolume(float tValue)
    {
        UnityEngine.PlayerPrefs.SetFloat("musicVolume", tValue);
    }

    /// <summary>
    /// 获取音效音量
    /// </summary>
    /// <returns></returns>
    public static float GetAudioVolume()
    {
        return UnityEngine.PlayerPrefs.GetFloat("audioVolume");
    }

    /// <summary>
    /// 设置音效音量
    /// </summary>
    public static void SetAudioVolume(float tValue)
    {
        UnityEngine.PlayerPrefs.SetFloat("audioVolume", tValue);
    }

    /// <summary>
    /// 获取题库版本
    /// </summary>
    /// <returns></returns>
    public static string GetQuestionVersion()
    {
        if (UnityEngine.PlayerPrefs.GetString("questionVersion") == null)
        {
            SetQuestionVersion(string.Empty);
        }
        return UnityEngine.PlayerPrefs.GetString("questionVersion");
    }

    /// <summary>
    /// 设置题库版本
    /// </summary>
    public static void SetQuestionVersion(string tValue)
    {
        UnityEngine.PlayerPrefs.SetString("questionVersion", tValue);
    }

    /// <summary>
    /// 获取题型分类版本
    /// </summary>
    /// <returns></returns>
    public static string GetQuestionTypeVersion()
    {
        if (UnityEngine.PlayerPrefs.GetString("questionTypeVersion") == null)
        {
            SetQuestionTypeVersion(string.Empty);
        }
        return UnityEngine.PlayerPrefs.GetString("questionTypeVersion");
    }

    /// <summary>
    /// 设置题型分类版本
    /// </summary>
    public static void SetQuestionTypeVersion(string tValue)
    {
        UnityEngine.PlayerPrefs.SetString("questionTypeVersion", tValue);
    }

    /// <summary>
    /// Reads an arbitrary key chosen by the caller. A name that matches one of the fixed keys in
    /// this class, such as "phoneNumber", reads that same entry.
    /// </summary>
    public static string GetValue(string name)
    {
        if (UnityEngine.PlayerPrefs.GetString(name) == null)
        {
            SetValue(name, string.Empty);
        }
        return UnityEngine.PlayerPrefs.GetString(name);
    }

    /// <summary>
    /// Writes under the caller's name with no prefix, so it can overwrite any fixed key used by
    /// this class.
    /// </summary>
    public static void SetValue(string name, string value)
    {
        UnityEngine.PlayerPrefs.SetString(name, value);
    }

    /// <summary>
    /// 获取待热更新列表
    /// </summary>
    /// <returns></returns>
    public static string GetUpdateAssetBundles()
    {
        if (UnityEngine.PlayerPrefs.GetString("updateAssetBundles") == null)
        {
            SetUpdateAssetBundles(string.Empty);
        }
        return UnityEngine.PlayerPrefs.GetString("updateAssetBundles");
    }

    /// <summary>
    /// 设置待热更新列表
    /// </summary>
    /// <param name="value"></param>
    public static void SetUpdateAssetBundles(string value)
    {
        UnityEngine.PlayerPrefs.SetString("updateAssetBundles", value);
    }

    /// <summary>
    /// 获取电话号码
    /// </summary>
    /// <returns></returns>
    public static string GetPhoneNumber()
    {
        if (UnityEngine.PlayerPrefs.GetString("phoneNumber") == null)
        {
            SetPhoneNumber(string.Empty);
        }
        return UnityEngine.PlayerPrefs.GetString("phoneNumber");
    }

    /// <summary>
    /// 设置电话号码
    /// </summary>
    /// <param name="value"></param>
    public static void SetPhoneNumber(string value)
    {
        UnityEngine.PlayerPrefs.SetString("phoneNumber", value);
    }

    /// <summary>
    /// 获取验证码
    /// </summary>
    /// <returns></returns>
    public static string GetVerificationCode()
    {
        if (UnityEngine.PlayerPrefs.GetString("verificationCode") == null)
        {
            SetVerificationCode(string.Empty);
        }
        return UnityEngine.PlayerPrefs.GetString("verificationCode");
    }

    /// <summary>
    /// 设置验证码
    /// </summary>
    /// <param name="value"></param>
    public static void SetVerificationCode(string value)
    {
        UnityEngine.PlayerPrefs.SetString("verificationCode", value);
    }

    /// <summary>
    /// 获取无限挑战最高分
    /// </summary>
    /// <returns></returns>
    public static int GetEndlessBestScore()
    {
        // Returns 0 until a score is stored, which matches the value Initial writes.
        return UnityEngine.PlayerPrefs.GetInt("endlessBestScore");
    }

    /// <summary>
    /// 设置无限挑战最高分
    /// </summary>
    /// <param name="value"></param>
    public static void SetEndlessBestScore(int value)
    {
        UnityEngine.PlayerPrefs.SetInt("endlessBestScore", value);
    }

    /// <summary>
    /// 获取一起答题开关
    /// </summary>
    /// <returns></returns>
    public static bool GetCourseSwitch()
    {
        // True when either course type is enabled, and PVP is read only if PVE is off. For
        // example, PVE false and PVP true gives true, while both false gives false.
        if (GetCourseSwitch(eCourseType.PVE) || GetCourseSwitch(eCourseType.PVP))
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// 获取课程类型开关
    /// </summary>
    /// <returns></returns>
    public static bool GetCourseSwitch(eCourseType courseType)
    {
        // The key is the enum member name from ToString, for example "PVE", so renaming an
        // eCourseType member leaves its stored switch under the old key.
        return iPlayerPrefs.GetBool(courseType.ToString());
    }

    /// <summary>
    /// 设置课程类型开关
    /// </summary>
    /// <param name="courseType"></param>
    /// <param name="value"></param>
    public static void SetCourseSwitch(eCourseType courseType, bool value)
    {
        iPlayerPrefs.SetBool(courseType.ToString(), value);
    }

    /// <summary>
    /// 获取换角标记
    /// </summary>
    /// <returns></returns>
    public static bool GetChangeRoleSwitch()
    {
        return iPlayerPrefs.GetBool("changeRoleSwitch");
    }

    /// <summary>
    /// 设置换角标记
    /// </summary>
    /// <param name="value"></param>
    public static void SetChangeRoleSwitch(bool value)
    {
        iPlayerPrefs.SetBool("changeRoleSwitch", value);
    }

    #endregion

}
