/*
 * Serializable record of a resource to update: name, version and address.
 */
using System;

[Serializable]
public class UpdateResourcesBean {
    public string resourcesName;
    public string resourcesVersion;
    public string resourcesAddress;
}
