/*
 * Holds static role data and role placement data, each loaded from its own Resources JSON object
 * the first time it is needed. Role entries take their catalog fields from the file and start with
 * zeroed level and experience, the default clothe, no unlocked clothes and a locked state. Getters
 * return the cached beans themselves. The two CopyRoleInfos overloads build separate copies,
 * including the unlocked clothes list, for code that needs to change role state. Placement entries
 * are matched by role id and match type.
 */
using System.Collections.Generic;
using UnityEngine;
using Joker.JokerJson;

/// <summary>
/// 角色信息管理器.
/// </summary>
public class LocalData_RoleInfoManager
{
    /// <summary>
    /// Both lists start empty rather than null, so the reload tests below come down to their
    /// counts.
    /// </summary>
    private static List<RoleInfoBean> roleInfos = new List<RoleInfoBean>();

    private static List<RolePositionBean> rolePositions = new List<RolePositionBean>();

    /// <summary>
    /// 读取角色信息.
    /// </summary>
    private static void ReadRoleInfos()
    {
        if (null == roleInfos || roleInfos.Count == 0)
        {
            TextAsset ta = (TextAsset)Resources.Load("File/RoleInfo");
            JsonObject jsonObject = (JsonObject)JokerJson.DeserializeObject(ta.text);

            // Without a "roleInfo" key nothing is added, and the still-empty list makes the next
            // call read the file again.
            if (jsonObject.ContainsKey("roleInfo"))
            {
                var array = (JsonArray)jsonObject["roleInfo"];

                for (int i = 0; i < array.Count; i++)
                {
                    JsonObject jsonObj = (JsonObject)array[i];
                    RoleInfoBean bean = new RoleInfoBean();

                    // Only the id, name, brief, price and price type come from the file. The
                    // fields after them get the same starting values for every role.
                    bean.roleId = (string)jsonObj["id"];
                    bean.roleName = (string)jsonObj["name"];
                    bean.roleBrief = (string)jsonObj["brief"];
                    bean.rolePrice = System.Convert.ToInt32(jsonObj["price"]);
                    bean.priceType = (string)jsonObj["priceType"];

                    // 当前等级.
                    bean.currentLevel = 0;

                    // 满级等级.
                    bean.maxLevel = 0;

                    // 当前经验.
                    bean.currentExperience = 0;

                    // 满级经验.
                    bean.maxExperience = 0;

                    // 当前服装.
                    bean.currentClothe = ValueManager.defaultClothe;

                    bean.unlockPlayerClothes.Clear();

                    // 是否解锁.
                    bean.isUnlock = false;

                    roleInfos.Add(bean);
                }
            }
        }
    }

    /// <summary>
    /// 获取角色信息.
    /// </summary>
    /// <param name="roldId">角色ID.</param>
    /// <returns>角色信息.</returns>
    public static RoleInfoBean GetRoleInfo(string roldId)
    {
        ReadRoleInfos();

        foreach (RoleInfoBean roleInfo in roleInfos)
        {
            // Returns the first role whose id matches exactly, or null when none matches.
            if (roleInfo.roleId.Equals(roldId))
            {
                return roleInfo;
            }
        }

        return null;
    }

    /// <summary>
    /// 获取角色信息集合.
    /// </summary>
    /// <returns>角色信息集合.</returns>
    public static List<RoleInfoBean> GetRoleInfos()
    {
        ReadRoleInfos();

        // The cached list and its beans are returned as they are, so changes to them persist for
        // all later callers.
        return roleInfos;
    }

    /// <summary>
    /// 复制单个角色信息.
    /// </summary>
    /// <param name="roleInfo">需要被复制的角色信息.</param>
    /// <returns></returns>
    public static RoleInfoBean CopyRoleInfos(RoleInfoBean roleInfo)
    {
        // Strings and numbers are assigned across, and unlockPlayerClothes gets a new list holding
        // the same ids. Adding or removing an unlocked clothe on the copy therefore leaves the
        // source untouched.
        RoleInfoBean copyBean = new RoleInfoBean();

        copyBean.roleId = roleInfo.roleId;
        copyBean.roleName = roleInfo.roleName;
        copyBean.roleBrief = roleInfo.roleBrief;
        copyBean.rolePrice = roleInfo.rolePrice;
        copyBean.priceType = roleInfo.priceType;
        copyBean.currentLevel = roleInfo.currentLevel;
        copyBean.maxLevel = roleInfo.maxLevel;
        copyBean.currentExperience = roleInfo.currentExperience;
        copyBean.maxExperience = roleInfo.maxExperience;
        copyBean.currentClothe = roleInfo.currentClothe;

        copyBean.unlockPlayerClothes = new List<string>();

        for (int j = 0; j < roleInfo.unlockPlayerClothes.Count; j++)
        {
            copyBean.unlockPlayerClothes.Add(roleInfo.unlockPlayerClothes[j]);
        }

        copyBean.isUnlock = roleInfo.isUnlock;

        return copyBean;
    }

    /// <summary>
    /// 复制角色信息集合.
    /// </summary>
    /// <param name="roleInfos">角色信息集合.</param>
    /// <returns>角色信息集合.</returns>
    public static List<RoleInfoBean> CopyRoleInfos(List<RoleInfoBean> roleInfos)
    {
        // Does the same per-field copy as the single-bean overload for every element, giving a new
        // list of new beans. An empty input gives an empty list.
        List<RoleInfoBean> copyBeans = new List<RoleInfoBean>();

        for (int i = 0; i < roleInfos.Count; i++)
        {
            RoleInfoBean copyBean = new RoleInfoBean();

            copyBean.roleId = roleInfos[i].roleId;
            copyBean.roleName = roleInfos[i].roleName;
            copyBean.roleBrief = roleInfos[i].roleBrief;
            copyBean.rolePrice = roleInfos[i].rolePrice;
            copyBean.priceType = roleInfos[i].priceType;
            copyBean.currentLevel = roleInfos[i].currentLevel;
            copyBean.maxLevel = roleInfos[i].maxLevel;
            copyBean.currentExperience = roleInfos[i].currentExperience;
            copyBean.maxExperience = roleInfos[i].maxExperience;
            copyBean.currentClothe = roleInfos[i].currentClothe;

            copyBean.unlockPlayerClothes = new List<string>();

            for (int j = 0; j < roleInfos[i].unlockPlayerClothes.Count; j++)
            {
                copyBean.unlockPlayerClothes.Add(roleInfos[i].unlockPlayerClothes[j]);
            }

            copyBean.isUnlock = roleInfos[i].isUnlock;

            copyBeans.Add(copyBean);
        }

        return copyBeans;
    }

    /// <summary>
    /// 读取角色位置信息.
    /// </summary>
    private static List<RolePositionBean> ReadRolePosition()
    {
        // Follows the same load-once rule as the role list: it reads the file only while the list
        // is empty, and it returns the cached list either way.
        if (null == rolePositions || rolePositions.Count <= 0)
        {
            TextAsset ta = (TextAsset)Resources.Load("File/RolePosition");
            JsonObject jsonObject = (JsonObject)JokerJson.DeserializeObject(ta.text);

            if (jsonObject.ContainsKey("rolePositions"))
            {
                var rolePositionsArray = (JsonArray)jsonObject["rolePositions"];

                for (int i = 0; i < rolePositionsArray.Count; i++)
                {
                    var jsonObj = (JsonObject)rolePositionsArray[i];
                    RolePositionBean bean = new RolePositionBean();

                    bean.matchType = (string)jsonObj["matchType"];
                    bean.roleId = (string)jsonObj["roleId"];
                    bean.roleName = (string)jsonObj["roleName"];

                    // Paired X and Y keys become one Vector2, and each value is converted through
                    // its string form with float.Parse. A value whose text is not a number throws
                    // here.
                    bean.roleScale = new Vector2(float.Parse(jsonObj["roleScaleByX"].ToString()),
                        float.Parse(jsonObj["roleScaleByY"].ToString()));
                    bean.rolePosition = new Vector2(float.Parse(jsonObj["rolePositionByX"].ToString()),
                        float.Parse(jsonObj["rolePositionByY"].ToString()));

                    bean.roleLayer = System.Convert.ToInt32(jsonObj["roleLayer"]);

                    bean.shadowScale = new Vector2(float.Parse(jsonObj["shadowScaleByX"].ToString()),
                        float.Parse(jsonObj["shadowScaleByY"].ToString()));
                    bean.shadowPosition = new Vector2(float.Parse(jsonObj["shadowPositionByX"].ToString()),
                        float.Parse(jsonObj["shadowPositionByY"].ToString()));

                    bean.shadowLayer = System.Convert.ToInt32(jsonObj["shadowLayer"]);

                    rolePositions.Add(bean);
                }
            }
        }
        return rolePositions;
    }

    /// <summary>
    /// 获得角色位置信息.
    /// </summary>
    /// <returns>角色位置信息.</returns>
    public static List<RolePositionBean> GetRolePositions()
    {
        // This repeats the check inside ReadRolePosition, so the file is still read only while the
        // list is empty.
        if (null == rolePositions || rolePositions.Count <= 0)
        {
            ReadRolePosition();
        }
        return rolePositions;
    }

    /// <summary>
    /// 获取某个角色的位置信息.
    /// </summary>
    /// <returns>单个角色的位置信息.</returns>
    public static RolePositionBean GetRolePosition(string roleId, eMatchType matchType)
    {
        if (null == rolePositions || rolePositions.Count <= 0)
        {
            ReadRolePosition();
        }
        foreach (RolePositionBean rolePositionBean in rolePositions)
        {
            // The match type is compared by its enum member name, so the "matchType" text in the
            // file must equal that name exactly, case included. The first match is returned, or
            // null if there is none.
            if (rolePositionBean.roleId.Equals(roleId) && rolePositionBean.matchType.Equals(matchType.ToString()))
            {
                return rolePositionBean;
            }
        }
        return null;
    }
}
