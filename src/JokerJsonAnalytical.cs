using Joker.JokerJson;
using System;
using UnityEngine;

/// <summary>
/// Every getter logs and returns a default (null, 0 or 0f) rather than throwing, so a caller cannot
/// tell a failed read from a stored null or zero.
/// </summary>
public class JokerJsonAnalytical
{

    /// <summary>
    /// These fields are shared by all calls, and each getter resets its own field before reading.
    /// </summary>
    private static JsonObject resultByObject = null;
    private static JsonArray resultByArray = null;
    private static string resultByString = null;
    private static int resultByInt = 0;
    private static float resultByFloat = 0f;

    /// <summary>
    /// Get JsonObject by key in JsonObject value.
    /// </summary>
    /// <returns>The JsonObject</returns>
    /// <param name="data">Data.</param>
    /// <param name="key">Key.</param>
    public static JsonObject GetJsonObject(JsonObject data, string key)
    {
        resultByObject = null;
        try
        {
            // A JSON null casts to null without error and is not logged. Only a value of another
            // type throws and gets logged.
            resultByObject = (JsonObject)data[key];
        }
        catch (Exception)
        {
            resultByObject = null;
            DebugManager.LogError("解析JsonObject数据失败：" + data);
        }
        return resultByObject;
    }

    /// <summary>
    /// Get JsonObject by index in JsonArray value.
    /// </summary>
    /// <returns>The JsonObject</returns>
    /// <param name="data">Data.</param>
    /// <param name="index">Index.</param>
    public static JsonObject GetJsonObject(JsonArray data, int index)
    {
        resultByObject = null;
        try
        {
            resultByObject = (JsonObject)data[index];
        }
        catch (Exception)
        {
            resultByObject = null;
            DebugManager.LogError("解析JsonObject数据失败：" + data);
        }
        return resultByObject;
    }

    /// <summary>
    /// Get JsonArray by key in JsonObject value.
    /// </summary>
    /// <returns>The JsonArray.</returns>
    /// <param name="data">Data.</param>
    /// <param name="key">Key.</param>
    public static JsonArray GetJsonArray(JsonObject data, string key)
    {
        resultByArray = null;
        try
        {
            resultByArray = (JsonArray)data[key];
        }
        catch (Exception)
        {
            resultByArray = null;
            DebugManager.LogError("解析JsonArray数据失败：" + data);
        }
        return resultByArray;
    }

    /// <summary>
    /// Get string value by key in JsonObject value.
    /// </summary>
    /// <returns>The string.</returns>
    /// <param name="data">Data.</param>
    /// <param name="key">Key.</param>
    public static string GetString(JsonObject data, string key)
    {
        resultByString = null;
        try
        {
            resultByString = (string)data[key];
        }
        catch (Exception)
        {
            resultByString = null;
            DebugManager.LogError("解析String数据失败：" + data);
        }
        return resultByString;
    }

    /// <summary>
    /// Get int value by key in JsonObject value.
    /// </summary>
    /// <returns>The int value.</returns>
    /// <param name="data">Data.</param>
    /// <param name="key">Key.</param>
    public static int GetInt(JsonObject data, string key)
    {
        resultByInt = 0;
        try
        {
            // Convert.ToInt32 gives 0 for null and rounds fractions to the nearest even number, so
            // 2.5 gives 2 and 3.5 gives 4. A value outside the int range throws and yields 0.
            resultByInt = Convert.ToInt32(data[key]);
        }
        catch (Exception)
        {
            resultByInt = 0;
            DebugManager.LogError("解析Int数据失败：" + data);
        }
        return resultByInt;
    }

    /// <summary>
    /// Get float value by key in JsonObject value.
    /// </summary>
    /// <returns>The float value.</returns>
    /// <param name="data">Data.</param>
    /// <param name="key">Key.</param>
    public static float GetFloat(JsonObject data, string key)
    {
        resultByFloat = 0f;
        try
        {
            // A string or a JSON number is read, with the dot as the decimal point.
            resultByFloat = Convert.ToSingle(data[key], System.Globalization.CultureInfo.InvariantCulture);
        }
        catch (Exception)
        {
            resultByFloat = 0f;
            DebugManager.LogError("解析Float数据失败：" + data);
        }
        return resultByFloat;
    }

}
