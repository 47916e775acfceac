// Stand-in for the Unity player: the scene table. A scene here is only its root components, the
// managers that the scene file would hold (read from the code: the managers whose static
// Instance the scene's code reaches, and the persistent ones kept by DontDestroyOnLoad); what
// the code loads from a prefab or creates itself is not listed. Beside it, the root script of each
// prefab the code loads, which the editor would have put there, and the course prefab's steps.
using System;
using System.Reflection;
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

		/// <summary>The scene's GameAudioManager, set to the sound scene whose music it plays.</summary>
		static void Music (AudioDefine.eAudioScene audioScene) {
			new GameObject (nameof (GameAudioManager)).AddComponent<GameAudioManager> ().audioScene = audioScene;
		}

		/// <summary>
		/// The editor's wiring of the prefabs that the code loads and then reaches only through their
		/// root script (its Awake, Start, Instance or a message): the script each prefab carries.
		/// A prefab the code asks for a component with GetComponent needs no entry.
		/// </summary>
		static readonly (string path, Type script)[] prefabs = {
			("Prefab/Login/Register/RegisterManager", typeof (RegisterManager)),
			("Prefab/Login/Login/LoginManager", typeof (PlayerLoginManager)),
			("Prefab/Public/Course/CourseManager", typeof (CourseManager)),
			("Prefab/Lobby/DiamondStore/DiamondStoreManager", typeof (Lobby_DiamondStoreManager)),
			("Prefab/Lobby/DressingRoom/DressingRoomManager", typeof (Lobby_DressingRoomManager)),
			("Prefab/Lobby/Friend/FriendManager", typeof (Lobby_FriendManager)),
			("Prefab/Lobby/Mail/MailManager", typeof (Lobby_MailManager)),
			("Prefab/Lobby/Match/MatchManager", typeof (Lobby_MatchManager)),
			("Prefab/Lobby/PlayerInfo/PlayerInfoManager", typeof (Lobby_PlayerInfoManager)),
			("Prefab/Lobby/PropStore/PropStoreManager", typeof (Lobby_PropStoreManager)),
			("Prefab/Lobby/ProposeQuestion/ProposeQuestionManager", typeof (Lobby_ProposeQuestionManager)),
			("Prefab/Lobby/Rank/RankManager", typeof (Lobby_RankManager)),
			("Prefab/Lobby/SelectQuestionType/SelectQuestionTypeManager", typeof (Lobby_SelectQuestionTypeManager)),
			("Prefab/Lobby/Setting/SettingManager", typeof (Lobby_SettingManager)),
			("Prefab/Battle/Endless/Battle", typeof (BattleManagerByEndless)),
			("Prefab/Public/PromptBox/AutomaticallyDisappear", typeof (PromptBoxPropertyByAsk)),
			("Prefab/Public/PromptBox/Ask", typeof (PromptBoxPropertyByAsk)),
			("Prefab/Public/PromptBox/AskByConfirm", typeof (PromptBoxPropertyByAsk)),
			("Prefab/Public/PromptBox/ArticleByConfirm", typeof (PromptBoxPropertyByArticle)),
		};

		/// <summary>
		/// The course prefab's steps: one for each course the code opens (CourseIdManager), showing no
		/// part, with the course each belongs to and whether it ends it; their click areas and
		/// talk-box texts are prefab data, not written here.
		/// </summary>
		static CourseProperty CourseStep (string courseId, eCourseType courseType, bool last) {
			return new CourseProperty { courseId = courseId, nextCourseId = "", courseType = courseType, lastCourseSwitch = last, maskProperty = new CourseMaskProperty (),
				circleProperty = new CourseCircleProperty (), rectangleProperty = new CourseRectangleProperty (),
				talkBoxProperty = new CourseTalkBoxProperty { talkBoxContext = "" }, fingerProperty = new CourseFingerProperty (),
				clickProperty = new CourseClickProperty () };
		}

		public static void Register () {
			foreach ((string path, Type script) in prefabs) {
				Resources.Load<GameObject> (path).AddComponent (script);
			}
			typeof (CourseManager).GetField ("coursePropertys", BindingFlags.NonPublic | BindingFlags.Instance).SetValue (
				Resources.Load<CourseManager> ("Prefab/Public/Course/CourseManager"),
				new[] { CourseStep (CourseIdManager.Course_1, eCourseType.PVE, false), CourseStep (CourseIdManager.Course_4, eCourseType.PVP, false),
					CourseStep (CourseIdManager.Course_6, eCourseType.PVP, true), CourseStep (CourseIdManager.Course_7, eCourseType.PVE, true) });
			Engine.Scenes[GameSceneManager.sceneSplash] = () => Roots (typeof (InitialManager), typeof (SplashManager), typeof (AssetBundleManager),
				typeof (NetworkManager), typeof (LoadingManager), typeof (PublicManager), typeof (PerformanceManager), typeof (UmengManager));
			Engine.Scenes[GameSceneManager.sceneLogin] = () => Roots (typeof (LoginManager), typeof (AudioManager), typeof (GameAudioManager),
				typeof (AnalyticsManager));
			Engine.Scenes[GameSceneManager.sceneLobby] = () => {
				Roots (typeof (LobbyManager), typeof (NetworkDataManager), typeof (AudioManager), typeof (AnalyticsManager), typeof (CameraManager),
					typeof (Lobby_BannerManager), typeof (Lobby_ChallengeManager), typeof (Lobby_EndlessManager), typeof (Lobby_FindManager),
					typeof (Lobby_DressingRoomRoleManager), typeof (Lobby_RoleManager), typeof (Battle_ResultManager), typeof (Battle_WarningTime),
					typeof (MessagePromptProperty));
				Music (AudioDefine.eAudioScene.Lobby);
			};
			Engine.Scenes[GameSceneManager.sceneBattle] = () => {
				Roots (typeof (BattleManagerByChallenge), typeof (AudioManager), typeof (AnalyticsManager), typeof (CameraManager),
					typeof (Battle_PropManager), typeof (Battle_ResultManager), typeof (Battle_TalkManager), typeof (Battle_WarningTime));
				Music (AudioDefine.eAudioScene.Battle);
			};
			Engine.Scenes[GameSceneManager.sceneBattleByPractice] = () => {
				Roots (typeof (BattleManagerByPractice), typeof (AudioManager), typeof (AnalyticsManager), typeof (CameraManager),
					typeof (Battle_ResultManager), typeof (Battle_WarningTime));
				Music (AudioDefine.eAudioScene.Battle);
			};
			Engine.Scenes[GameSceneManager.sceneWatch] = () => {
				Roots (typeof (BattleManagerByWatch), typeof (AudioManager), typeof (AnalyticsManager), typeof (CameraManager), typeof (VideoManager),
					typeof (Battle_PropManager), typeof (Battle_ResultManager), typeof (Battle_TalkManager), typeof (Battle_WarningTime));
				Music (AudioDefine.eAudioScene.Battle);
			};
			Engine.Scenes[GameSceneManager.sceneLoading] = () => { };
		}
	}
}
