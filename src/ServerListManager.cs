/*
 * Defines four serializable records for an address hierarchy, each with an id and a name. CityBean
 * refers to its province through provinceId, RegionBean to its city through cityId, and
 * CompanyBean to its region through regionId. The constructors copy their arguments without
 * checking them.
 */
using System;
using Joker.JokerJson;
using Joker.Network;
using UnityEngine;

/// <summary>
/// 省份数据
/// </summary>
[Serializable]
public class ProvinceBean
{
    public string id;
    public string name;

    public ProvinceBean(string id, string name)
    {
        this.id = id;
        this.name = name;
    }
}

/// <summary>
/// 城市数据
/// </summary>
[Serializable]
public class CityBean
{
    public string id;
    public string name;
    public string provinceId;

    public CityBean(string id, string name, string provinceId)
    {
        this.id = id;
        this.name = name;
        this.provinceId = provinceId;
    }
}

/// <summary>
/// 地区数据
/// </summary>
[Serializable]
public class RegionBean
{
    public string id;
    public string name;
    public string cityId;

    public RegionBean(string id, string name, string cityId)
    {
        this.id = id;
        this.name = name;
        this.cityId = cityId;
    }
}

/// <summary>
/// 公司数据
/// </summary>
[Serializable]
public class CompanyBean
{
    public string id;
    public string name;
    /// <summary>
    /// Links the company to a RegionBean by id; nothing here checks that such a region exists.
    /// </summary>
    public string regionId;

    public CompanyBean(string id, string name, string regionId)
    {
        this.id = id;
        this.name = name;
        this.regionId = regionId;
    }
}
