// Stand-in for the Umeng analytics SDK: each call is recorded in Calls and nothing is sent.
using System.Collections.Generic;

namespace Umeng
{
	public class Analytics
	{
		public static readonly List<string> Calls = new List<string> ();

		public static void StartWithAppKeyAndChannelId (string appKey, string channelId) { Calls.Add ("Start " + appKey + " " + channelId); }

		public static void SetLogEnabled (bool value) { Calls.Add ("SetLogEnabled " + value); }

		public static void Event (string eventId) { Calls.Add ("Event " + eventId); }

		public static void onPause () { Calls.Add ("onPause"); }

		public static void onResume () { Calls.Add ("onResume"); }

		public static void onKillProcess () { Calls.Add ("onKillProcess"); }
	}

	public class GA : Analytics
	{
		public static void ProfileSignIn (string userId) { Calls.Add ("ProfileSignIn " + userId); }

		public static void StartLevel (string level) { Calls.Add ("StartLevel " + level); }

		public static void FinishLevel (string level) { Calls.Add ("FinishLevel " + level); }

		public static void FailLevel (string level) { Calls.Add ("FailLevel " + level); }

		public static void Buy (string item, int amount, double price) { Calls.Add ("Buy " + item + " " + amount + " " + price); }
	}
}
