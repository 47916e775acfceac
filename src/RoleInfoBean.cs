using System.Collections.Generic;
using UnityEngine;
using System;

/// <summary>
/// Stored role data, including level, experience, price, unlock state and unlocked outfits.
/// </summary>
[Serializable]
public class RoleInfoBean {

    /// <summary>
    /// 角色信息
    /// 
    /// </summary>
    public string roleId;
    public string roleName;
    public string roleBrief;
    public int rolePrice;
    public string priceType;

    /// <summary>
    /// 角色等级/经验
    /// </summary>
    public int currentLevel;
    public int maxLevel;
    public int currentExperience;
    public int maxExperience;

    /// <summary>
    /// 当前解锁的装扮
    /// </summary>
    public string currentClothe;

    /// <summary>
    /// 是否解锁角色
    /// </summary>
    public bool isUnlock;

    /// <summary>
    /// 解锁的角色装扮
    /// </summary>
    public List<string> unlockPlayerClothes = new List<string>();

}
