/*
 * Keeps three static PlayerInfo objects, each created once. Every getter returns the same shared
 * instance, so changes made through it are visible to every caller.
 */
using UnityEngine;

public class PlayerInfoManager {

	private static PlayerInfo selfPlayerInfo = new PlayerInfo ();

	private static PlayerInfo ourPlayerInfo = new PlayerInfo ();

	private static PlayerInfo enemyPlayerInfo = new PlayerInfo ();

	public static PlayerInfo GetSelfPlayerInfo () {
		return selfPlayerInfo;
	}

	public static PlayerInfo GetOurPlayerInfo () {
		return ourPlayerInfo;
	}

	public static PlayerInfo GetEnemyPlayerInfo () {
		return enemyPlayerInfo;
	}

}
