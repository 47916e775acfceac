using UnityEngine;
using System;

[Serializable]
public class AnalyticsChannelProperty {
    public string appId;
    public string channelId;
    public bool isDebug;
    public bool isActive = true;
}

[Serializable]
public class AnalyticsConfig: ScriptableObject {

    public AnalyticsChannelProperty channelByUMeng;
    public AnalyticsChannelProperty channelByTalkingData;

}
