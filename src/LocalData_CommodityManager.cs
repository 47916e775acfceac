/*
 * Holds store item data read from a Resources JSON object and looks items up by id.
 * LocalData_CommodityManager fills its static list from the "commoditys" array on the first
 * lookup, and GetCommodity scans that list. LocalData_CommodityIdManager holds two id strings that
 * can be passed to GetCommodity.
 */
using System.Collections.Generic;
using UnityEngine;
using Joker.JokerJson;

public class LocalData_CommodityBean
{
    /// <summary>
    /// 商品ID.
    /// </summary>
    public string commodityId;

    /// <summary>
    /// 商品类型.
    /// </summary>
    public string commodityType;

    /// <summary>
    /// 购买数量.
    /// </summary>
    public int buyCount;

    /// <summary>
    /// 商品价格.
    /// </summary>
    public int commodityPrice;

    /// <summary>
    /// 价格类型.
    /// </summary>
    public string priceType;
}

public class LocalData_CommodityIdManager
{
    public static string BuyCoinBy1000 = "1";

    public static string BuyPhysicalBy50 = "2";
}

public class LocalData_CommodityManager
{
    private static List<LocalData_CommodityBean> commodityBeans = new List<LocalData_CommodityBean>();

	private static void ReadCommoditys()
	{
        // The list starts non-null, so this reload test comes down to its count. A file without a
        // "commoditys" key leaves the list empty, and the file is read again on every lookup.
        if (null == commodityBeans || commodityBeans.Count == 0)
        {
			TextAsset ta = (TextAsset)Resources.Load("File/Commodity");
			JsonObject jsonObject = (JsonObject)JokerJson.DeserializeObject(ta.text);
			
			if (jsonObject.ContainsKey("commoditys"))
			{
				var array = (JsonArray)jsonObject["commoditys"];
				
				for (int i = 0; i < array.Count; i++)
				{
					JsonObject jsonObj = (JsonObject)array[i];
                    LocalData_CommodityBean commodityBean = new LocalData_CommodityBean();

                    commodityBean.commodityId = (string)jsonObj["commodityId"];
                    commodityBean.commodityType = (string)jsonObj["commodityType"];
                    commodityBean.buyCount = System.Convert.ToInt32(jsonObj["buyCount"]);
                    commodityBean.commodityPrice = System.Convert.ToInt32(jsonObj["commodityPrice"]);
                    commodityBean.priceType = (string)jsonObj["priceType"];

                    commodityBeans.Add(commodityBean);
				}
			}
		}
	}
	
	/// <summary>
	/// 获取商品自定义结构信息.
	/// </summary>
	/// <returns>商品自定义结构信息.</returns>
	public static LocalData_CommodityBean GetCommodity(string commodityId)
	{
		ReadCommoditys();
		
        foreach (LocalData_CommodityBean commodityBean in commodityBeans)
		{
            // Returns the first entry whose id matches exactly, case included. If no entry has
            // that id, the method falls through and returns null.
            if (commodityBean.commodityId.Equals(commodityId))
			{
                return commodityBean;
			}
		}
		
		return null;
	}
}
