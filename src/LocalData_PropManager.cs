/*
 * Reads item definitions from a Resources JSON object into a static list on first use and answers
 * lookups by id or for the whole list. GetProp and GetProps both go through ReadProps. ReadProps
 * swaps in a fresh list on each load and fills it from the "props" array, so entries come only
 * from the file just parsed.
 */
using System.Collections.Generic;
using UnityEngine;
using Joker.JokerJson;

public class LocalData_PropBean
{
	/// <summary>
	/// 道具ID.
	/// </summary>
	public string propId;
	
	/// <summary>
	/// 道具名称.
	/// </summary>
    public string propName;
	
    /// <summary>
    /// 道具简介.
    /// </summary>
    public string propBrief;

    /// <summary>
    /// 道具数值.
    /// </summary>
    public float propValue;

    /// <summary>
    /// 道具价格.
    /// </summary>
    public int propPrice;

    /// <summary>
    /// 价格类型.
    /// </summary>
	public string propType;
	
    /// <summary>
    /// 道具数量.
    /// </summary>
    public int propCount;
}

public class LocalData_PropManager
{
	private static List<LocalData_PropBean> gameProps;
	
	// 读取道具信息.
	private static void ReadProps()
	{
        if (null == gameProps || gameProps.Count == 0)
        {
			TextAsset ta = (TextAsset)Resources.Load("File/GameProp");
			JsonObject jsonObject = (JsonObject)JokerJson.DeserializeObject(ta.text);
			
			gameProps = new List<LocalData_PropBean>();
			
			if (jsonObject.ContainsKey("props"))
			{
				var array = (JsonArray)jsonObject["props"];
				
				for (int i = 0; i < array.Count; i++)
				{
					JsonObject jsonObj = (JsonObject)array[i];
					LocalData_PropBean bean = new LocalData_PropBean();
					
					bean.propId = (string)jsonObj["id"];
					bean.propName = (string)jsonObj["name"];
                    bean.propBrief = (string)jsonObj["brief"];
                    bean.propValue = System.Convert.ToSingle(jsonObj["value"]);
                    bean.propPrice = System.Convert.ToInt32(jsonObj["price"]);
                    // The "priceType" key fills propType. propCount is never set here, so every
                    // loaded bean starts with 0.
                    bean.propType = (string)jsonObj["priceType"];

					gameProps.Add(bean);
				}
			}
		}
	}
	
	/// <summary>
	/// 获取道具信息.
	/// </summary>
	/// <returns>道具信息.</returns>
	public static LocalData_PropBean GetProp(string propId)
	{
		ReadProps();
		
		LocalData_PropBean propBean = new LocalData_PropBean();
		
		// The loop does not stop at a match, so with duplicate ids the last entry wins. With no
		// match the caller gets the empty bean made above, never null.
		foreach (LocalData_PropBean bean in gameProps)
		{
			if (bean.propId.Equals(propId))
			{
				propBean = bean;
			}
		}
		
        return propBean;
    }

    /// <summary>
    /// 获取道具信息集合.
    /// </summary>
    /// <returns>道具信息集合.</returns>
    public static List<LocalData_PropBean> GetProps()
    {
        ReadProps();

        // The cached list and its beans are returned as they are, so edits by a caller persist for
        // later lookups.
        return gameProps;
    }
}
