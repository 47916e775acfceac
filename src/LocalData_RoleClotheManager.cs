/*
 * Loads clothing entries from the "clothes" array of a Resources JSON object into a static list
 * and serves them per role. ReadClothes runs before each lookup and reloads only while the list is
 * null or empty. GetClothes filters by role, GetClothe finds one item by role and id, and
 * CopyClothes makes detached copies of a list.
 */
using System.Collections.Generic;
using UnityEngine;
using Joker.JokerJson;

/// <summary>
/// 角色服装信息管理器.
/// </summary>
public class LocalData_RoleClotheManager
{
    private static List<ClotheBean> clotheBeans;

    /// <summary>
    /// 读取服装信息.
    /// </summary>
    private static void ReadClothes()
    {
        if (null == clotheBeans || clotheBeans.Count == 0)
        {
            TextAsset ta = (TextAsset)Resources.Load("File/Clothe");
            JsonObject jsonObject = (JsonObject)JokerJson.DeserializeObject(ta.text);

            // A fresh list on each load means the entries come only from the file just parsed and
            // are never appended to older ones.
            clotheBeans = new List<ClotheBean>();

            if (jsonObject.ContainsKey("clothes"))
            {
                var array = (JsonArray)jsonObject["clothes"];

                for (int i = 0; i < array.Count; i++)
                {
                    JsonObject jsonObj = (JsonObject)array[i];
                    ClotheBean bean = new ClotheBean();

                    bean.clotheId = (string)jsonObj["clotheId"];
                    bean.clotheName = (string)jsonObj["clotheName"];
                    bean.clotheBrief = (string)jsonObj["clotheBrief"];
                    bean.clotheSkill = (string)jsonObj["clotheSkill"];
                    bean.priceType = (string)jsonObj["priceType"];
                    bean.clothePrice = System.Convert.ToInt32(jsonObj["clothePrice"]);
                    bean.roleId = (string)jsonObj["roleId"];

                    clotheBeans.Add(bean);
                }
            }
        }
    }

    /// <summary>
    /// 获取该角色服装信息集合.
    /// </summary>
    /// <param name="roldId">角色ID.</param>
    /// <returns>角色服装信息集合.</returns>
    public static List<ClotheBean> GetClothes(string roldId)
    {
        ReadClothes();

        // The returned list is new, but its beans are the cached ones, so editing a bean from it
        // changes that bean for every later lookup. CopyClothes gives copies that are safe to
        // edit.
        List<ClotheBean> _beans = new List<ClotheBean>();

        foreach (ClotheBean clotheBean in clotheBeans)
        {
            if (clotheBean.roleId.Equals(roldId))
            {
                _beans.Add(clotheBean);
            }
        }
 
        return _beans;
    }

    /// <summary>
    /// 获取该角色的某种服装信息.
    /// </summary>
    /// <param name="roldId">角色ID.</param>
    /// <param name="clotheId">角色服装ID.</param>
    /// <returns>角色服装信息.</returns>
    public static ClotheBean GetClothe(string roldId, string clotheId)
    {
        ReadClothes();

        foreach (ClotheBean clotheBean in clotheBeans)
        {
            // Both ids must match exactly. The first match is returned, and null means the role
            // has no item with that id.
            if (clotheBean.roleId.Equals(roldId) && clotheBean.clotheId.Equals(clotheId))
            {
                return clotheBean;
            }
        }

        return null;
    }

    /// <summary>
    /// 复制角色服装信息.
    /// </summary>
    /// <param name="clotheBeans">角色服装信息.</param>
    /// <returns>角色服装信息.</returns>
    public static List<ClotheBean> CopyClothes(List<ClotheBean> clotheBeans)
    {
        List<ClotheBean> copyBeans = new List<ClotheBean>();

        // Each field is assigned onto a new ClotheBean, and every field is a string or an int, so
        // changing a copy never changes the source bean. An empty input gives an empty list.
        for (int i = 0; i < clotheBeans.Count; i++)
        {
            ClotheBean copyBean = new ClotheBean();

            copyBean.clotheId = clotheBeans[i].clotheId;
            copyBean.clotheName = clotheBeans[i].clotheName;
            copyBean.clotheBrief = clotheBeans[i].clotheBrief;
            copyBean.clotheSkill = clotheBeans[i].clotheSkill;
            copyBean.priceType = clotheBeans[i].priceType;
            copyBean.clothePrice = clotheBeans[i].clothePrice;
            copyBean.roleId = clotheBeans[i].roleId;

            copyBeans.Add(copyBean);
        }

        return copyBeans;
    }
}
