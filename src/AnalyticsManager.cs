/*
 * Forwards gameplay analytics to two SDKs, Umeng and TalkingData, each switched on by its own
 * isActive flag in an AnalyticsConfig asset that is loaded lazily from Resources. Start sets the
 * static Instance and starts each active SDK. The reporting methods then repeat the same guard:
 * skip the editors and Windows builds, then call each active SDK in turn.
 */
using System.Collections.Generic;
using UnityEngine;
using Umeng;

public class AnalyticsManager : MonoBehaviour {
	
	/// <summary>
	/// Assigned in Start, so it stays null until this component's Start runs, and the last instance
	/// to start replaces any earlier one.
	/// </summary>
	public static AnalyticsManager Instance;

	private AnalyticsConfig analyticsConfig;
	/// <summary>
	/// Handle that TalkingData returns from SetAccount in PlayerJoin.
	/// </summary>
	private TDGAAccount tdgaAccount;
	
	private void Start () {
		Instance = this;
		if(IsMobilePlatform()) {
			if(GetConfig().channelByUMeng.isActive) {
				// GetConfig runs several times here but loads the asset only once. If the asset is
				// missing it returns null and these member accesses throw.
				Analytics.StartWithAppKeyAndChannelId (GetConfig().channelByUMeng.appId, GetConfig().channelByUMeng.channelId);
				Analytics.SetLogEnabled(GetConfig().channelByUMeng.isDebug);
			}
			if(GetConfig().channelByTalkingData.isActive) {
				TalkingDataGA.OnStart (GetConfig().channelByTalkingData.appId, GetConfig().channelByTalkingData.channelId);
			}
		}
	}

	public void PlayerJoin(string playerId){
		if(IsMobilePlatform()) {
			if(GetConfig().channelByUMeng.isActive) {
				GA.ProfileSignIn(playerId);
			}
			if(GetConfig().channelByTalkingData.isActive) {
				tdgaAccount = TDGAAccount.SetAccount(playerId);
			}
		}
	}

	public void JoinLevel(string levelName){
		if(IsMobilePlatform()) {
			if(GetConfig().channelByUMeng.isActive) {
				GA.StartLevel(levelName);
			}
			if(GetConfig().channelByTalkingData.isActive) {
				TDGAMission.OnBegin(levelName);
			}
		}
	}

	public void PassLevel(string levelName){
		if(IsMobilePlatform()) {
			if(GetConfig().channelByUMeng.isActive) {
				GA.FinishLevel(levelName);
			}
			if(GetConfig().channelByTalkingData.isActive) {
				TDGAMission.OnCompleted(levelName);
			}
		}
	}

	public void FailLevel(string levelName){
		if(IsMobilePlatform()) {
			if(GetConfig().channelByUMeng.isActive) {
				GA.FailLevel(levelName);
			}
			if(GetConfig().channelByTalkingData.isActive) {
				// TalkingData's failure call takes a reason, and an empty string is passed because
				// FailLevel receives none.
				TDGAMission.OnFailed(levelName,string.Empty);
			}
		}
	}

	public void SetPlayerLevel(int playerLevel){
		
	}

	public void BuyProp(string propId,int buyCount,double spendPrice){
		if(IsMobilePlatform()) {
			if(GetConfig().channelByUMeng.isActive) {
				GA.Buy(propId,buyCount,spendPrice);
			}
			if(GetConfig().channelByTalkingData.isActive) {
				TDGAItem.OnPurchase(propId,buyCount,spendPrice);
			}
		}
	}

	public void InvokeEvent(string eventId){
		if(IsMobilePlatform()) {
			if(GetConfig().channelByUMeng.isActive) {
				Analytics.Event(eventId);
			}
			if(GetConfig().channelByTalkingData.isActive) {
				Dictionary<string,object> eventMap = new Dictionary<string, object>();
				// TalkingData gets a one-entry map with IntValue set to 1 on each call, while
				// Umeng gets only the bare event id.
				eventMap.Add("IntValue",1);
				TalkingDataGA.OnEvent(eventId,eventMap);
			}
		}
	}

	/// <summary>
	/// Excludes just the macOS and Windows editors, the Windows web player and Windows standalone
	/// builds. Any other platform, such as a macOS or Linux standalone, counts as mobile.
	/// </summary>
	private bool IsMobilePlatform() {
		return Application.platform != RuntimePlatform.OSXEditor 
				&& Application.platform != RuntimePlatform.WindowsEditor 
				&& Application.platform != RuntimePlatform.WindowsWebPlayer 
				&& Application.platform != RuntimePlatform.WindowsPlayer;
	}

	public AnalyticsConfig GetConfig(){
		if(analyticsConfig != null) {
			return analyticsConfig;
		}
		// Expects an asset named AnalyticsConfig in a Resources folder. A missing or wrongly typed
		// asset leaves the field null, so the next call tries the load again.
		analyticsConfig = Resources.Load("AnalyticsConfig", typeof(AnalyticsConfig)) as AnalyticsConfig;
		return analyticsConfig;
	}
}
