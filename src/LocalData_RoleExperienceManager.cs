/*
 * Turns per-role experience files into lists of level and experience pairs. ReadRoleExperience
 * loads "File/RoleExperience/" plus the role id the first time a role is asked for and caches the
 * parsed object by id. GetRoleExperience maps that object's "info" array into new ExperienceBean
 * entries on each call.
 */
using System.Collections.Generic;
using UnityEngine;
using Joker.JokerJson;

/// <summary>
/// 角色经验信息管理器.
/// </summary>
public class LocalData_RoleExperienceManager
{
    private static Dictionary<string, JsonObject> roleExperiences = new Dictionary<string, JsonObject>();

    /// <summary>
    /// 获取角色经验信息.
    /// </summary>
    /// <param name="roleId">角色ID.</param>
    /// <returns>角色经验数值信息.</returns>
    public static List<ExperienceBean> GetRoleExperience(string roleId)
    {
        JsonObject jsonObject = ReadRoleExperience(roleId);
        List<ExperienceBean> _experienceBeans = new List<ExperienceBean>();

        // The cached JSON object is shared across calls; only this fresh list and its beans belong
        // to the caller.
        var array = (JsonArray)jsonObject["info"];

        for (int i = 0; i < array.Count; i++)
        {
            JsonObject jsonObj = (JsonObject)array[i];
            ExperienceBean bean = new ExperienceBean();

            bean.level = System.Convert.ToInt32(jsonObj["level"]);
            bean.experienceValue = System.Convert.ToInt32(jsonObj["experience"]);

            _experienceBeans.Add(bean);
        }

        return _experienceBeans;
    }

    /// <summary>
    /// 读取角色经验文件.
    /// </summary>
    private static JsonObject ReadRoleExperience(string roleId)
    {
        JsonObject jsonObject = null;

        if (roleExperiences.TryGetValue(roleId, out jsonObject))
        {
            return jsonObject;
        }

        TextAsset ta = (TextAsset)Resources.Load("File/RoleExperience/" + roleId);
        jsonObject = (JsonObject)JokerJson.DeserializeObject(ta.text);

        // The early return above guarantees the id is new, so Add does not hit a duplicate key.
        roleExperiences.Add(roleId, jsonObject);

        return jsonObject;
    }
}
