// Stand-in for the Unity player: the scene table. A scene here is only its root components, the
// managers that the scene file would hold (read from the code: the managers whose static
// Instance the scene's code reaches, and the persistent ones kept by DontDestroyOnLoad); what
// the code loads from a prefab or creates itself is not listed.
using System;
using UnityEngine;

namespace Player
{
	public static class Scenes
	{
		static void Roots (params Type[] managers) {
			foreach (Type manager in managers) {
				new GameObject (manager.Name).AddComponent (manager);
			}
		}

		public static void Register () {
			Engine.Scenes[GameSceneManager.sceneSplash] = () => Roots (typeof (InitialManager), typeof (SplashManager), typeof (AssetBundleManager),
				typeof (NetworkManager), typeof (LoadingManager), typeof (PublicManager), typeof (PerformanceManager), typeof (UmengManager));
			Engine.Scenes[GameSceneManager.sceneLogin] = () => Roots (typeof (LoginManager), typeof (AudioManager), typeof (GameAudioManager),
				typeof (AnalyticsManager));
			Engine.Scenes[GameSceneManager.sceneLobby] = () => Roots (typeof (LobbyManager), typeof (NetworkDataManager), typeof (AudioManager),
				typeof (AnalyticsManager), typeof (CourseManager), typeof (CameraManager), typeof (Lobby_BannerManager), typeof (Lobby_ChallengeManager),
				typeof (Lobby_EndlessManager), typeof (Lobby_FindManager), typeof (Lobby_DressingRoomManager), typeof (Lobby_DressingRoomRoleManager),
				typeof (Lobby_RoleManager), typeof (Lobby_MailManager), typeof (Lobby_PropStoreManager), typeof (Lobby_SelectQuestionTypeManager),
				typeof (BattleManagerByEndless), typeof (Battle_WarningTime));
			Engine.Scenes[GameSceneManager.sceneBattle] = () => Roots (typeof (BattleManagerByChallenge), typeof (AudioManager), typeof (AnalyticsManager),
				typeof (CameraManager), typeof (Battle_AnswerManager), typeof (Battle_PropManager), typeof (Battle_QuestionManager),
				typeof (Battle_ResultManager), typeof (Battle_TalkManager), typeof (Battle_WarningTime));
			Engine.Scenes[GameSceneManager.sceneBattleByPractice] = () => Roots (typeof (BattleManagerByPractice), typeof (AudioManager),
				typeof (AnalyticsManager), typeof (CameraManager), typeof (Battle_AnswerManager), typeof (Battle_QuestionManager),
				typeof (Battle_ResultManager), typeof (Battle_WarningTime));
			Engine.Scenes[GameSceneManager.sceneWatch] = () => Roots (typeof (BattleManagerByWatch), typeof (AudioManager), typeof (AnalyticsManager),
				typeof (CameraManager), typeof (VideoManager), typeof (Battle_AnswerManager), typeof (Battle_PropManager), typeof (Battle_QuestionManager),
				typeof (Battle_ResultManager), typeof (Battle_TalkManager), typeof (Battle_WarningTime));
			Engine.Scenes[GameSceneManager.sceneLoading] = () => { };
		}
	}
}
