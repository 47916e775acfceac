// Stand-in for the TalkingData analytics SDK: each call is recorded in Calls and nothing is sent.
using System.Collections.Generic;

public static class TalkingDataGA
{
	public static readonly List<string> Calls = new List<string> ();

	public static void OnStart (string appId, string channelId) { Calls.Add ("OnStart " + appId + " " + channelId); }

	/// <summary>
	/// eventData is dropped in this stub and only the event id reaches Calls, whereas TalkingData
	/// reports the parameters along with the event.
	/// </summary>
	public static void OnEvent (string eventId, Dictionary<string, object> eventData) { Calls.Add ("OnEvent " + eventId); }
}

public class TDGAAccount
{
	public string accountId;

	public static TDGAAccount SetAccount (string accountId) {
		TalkingDataGA.Calls.Add ("SetAccount " + accountId);
		return new TDGAAccount { accountId = accountId };
	}
}

public static class TDGAMission
{
	public static void OnBegin (string missionId) { TalkingDataGA.Calls.Add ("OnBegin " + missionId); }

	public static void OnCompleted (string missionId) { TalkingDataGA.Calls.Add ("OnCompleted " + missionId); }

	public static void OnFailed (string missionId, string cause) { TalkingDataGA.Calls.Add ("OnFailed " + missionId + " " + cause); }
}

public static class TDGAItem
{
	public static void OnUse (string item, int number) { TalkingDataGA.Calls.Add ("OnUse " + item + " " + number); }

	public static void OnPurchase (string item, int number, double price) { TalkingDataGA.Calls.Add ("OnPurchase " + item + " " + number + " " + price); }
}
