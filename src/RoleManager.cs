/*
 * Builds a role list from the locally stored role infos when the singleton is first created,
 * giving every role the default clothe and level 1, and picks random roles from that list.
 */
using System.Collections.Generic;
using UnityEngine;

public class RoleManager {

    public List<RoleBean> roleBeans = new List<RoleBean>();
    static RoleManager _instance;

    public RoleManager() {
        ReadRoles();
    }

    void ReadRoles() {
        List<RoleInfoBean> tSourceRoleBeans = LocalData_RoleInfoManager.GetRoleInfos();
        foreach (RoleInfoBean item in tSourceRoleBeans) {
            RoleBean tRoleBean = new RoleBean();
            tRoleBean.roleId = item.roleId;
            tRoleBean.roleNickname = item.roleName;
            tRoleBean.roleClothe = ValueManager.defaultClothe;
            tRoleBean.roleLevel = 1;
            roleBeans.Add(tRoleBean);
        }

    }

    public RoleBean GetRandomRole() {
        // Any index can be picked because the integer range excludes Count; an empty list gives
        // index 0 and throws.
        return roleBeans[Random.Range(0, roleBeans.Count)];
    }

    public static RoleManager Instance {
        get {
            if (_instance == null) {
                _instance = new RoleManager();
            }
            return _instance;
        }
    }
}
