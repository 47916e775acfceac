/*
 * Collects resources whose locally stored version differs from the given one, recording the name,
 * version and address of each in needUpdateResources.
 */
using UnityEngine;
using System.Collections.Generic;

public class UpdateResourcesManager : MonoBehaviour {
    List<UpdateResourcesBean> needUpdateResources = new List<UpdateResourcesBean>();

    public void UpdateResources(string resourcesName, string resourcesVersion, string resourcesAddress) {
        // Any difference counts, not only a newer version, and repeated calls add repeated
        // entries.
        if (!LocalDataManager.GetValue(resourcesName).Equals(resourcesVersion)) {
            UpdateResourcesBean tUpdateResourcesBean = new UpdateResourcesBean();
            tUpdateResourcesBean.resourcesVersion = resourcesVersion;
            tUpdateResourcesBean.resourcesAddress = resourcesAddress;
            tUpdateResourcesBean.resourcesName = resourcesName;
            needUpdateResources.Add(tUpdateResourcesBean);
        }
    }
}
