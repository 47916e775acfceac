/*
 * Holds two static strings shared process-wide; both stay null until assigned.
 */
using UnityEngine;

public class DynamicDataManager {

	public static string lobbyBackgroundMusic;

	public static string battleBackgroundMusic;

}
