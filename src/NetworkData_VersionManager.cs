/*
 * Asks the server for the newest app version, given the current one, and returns it as a
 * VersionBean, a plain holder of a version string and a download address.
 */
using UnityEngine;
using Joker.JokerJson;
using Joker.Network;

public class NetworkData_VersionManager {

	private static JsonObject sendData = new JsonObject ();

	public static void GetNewestVersion (string currentVersion, System.Action<VersionBean> callBack) {
		sendData.Clear ();
		sendData.Add ("appVersion", currentVersion);
		JokerNetwork.Send ("connector.entryHandler.getAppNewestVersion", sendData, (JsonObject jsonObject) => {
			// The raw response is logged before it is validated.
			DebugManager.Log ("获取App最新版本结果:" + jsonObject.ToString ());
			if (JokerNetwork.CheckDataLegitimacy (jsonObject)) {
				int state = System.Convert.ToInt32 (jsonObject ["code"]);
				// On code 200 the server's version and address are returned. Any other code, or a
				// failed check, echoes currentVersion with an empty address, so a given callback
				// gets a bean in every outcome once the response arrives.
				if (state == 200) {
					string newestVersion = (string)jsonObject ["appVersion"];
					string appDownloadAddress = (string)jsonObject ["appDownloadAddress"];
					if (callBack != null) {
						callBack (new VersionBean (newestVersion, appDownloadAddress));
					}
				}
				else {
					if (callBack != null) {
						callBack (new VersionBean (currentVersion, string.Empty));
					}
				}
			}
			else {
				if (callBack != null) {
					callBack (new VersionBean (currentVersion, string.Empty));
				}
			}
		});
	}

}

public class VersionBean {

	public string appVersion;

	public string appDownloadAddress;

	public VersionBean () {}

	public VersionBean (string appVersion, string appDownloadAddress) {
		this.appVersion = appVersion;
		this.appDownloadAddress = appDownloadAddress;
	}

}
