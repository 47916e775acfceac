/*
 * Names the game's scenes as string constants and keeps a static nextScene string for code that
 * sets it.
 */
using UnityEngine;

public class GameSceneManager : MonoBehaviour {

	public const string sceneSplash = "Scene_Splash";

	public const string sceneLogin = "Scene_Login";

	public const string sceneLobby = "Scene_Lobby";

	public const string sceneBattle = "Scene_Battle";

	public const string sceneBattleByPractice = "Scene_BattleByPractice";

	public const string sceneWatch = "Scene_Watch";

    public const string sceneLoading = "Scene_Loading";

	public static string nextScene;

	/// <summary>
	/// Returns false for a null or empty name without querying. Otherwise it compares exactly and
	/// case-sensitively against the legacy Application.loadedLevelName.
	/// </summary>
	public static bool IsScene (string sceneName) {
		if (string.IsNullOrEmpty (sceneName)) {
			return false;
		}
		return Application.loadedLevelName.Equals (sceneName);
	}

}
