/*
 * Holds the analytics event identifiers as public static strings, each value equal to its own
 * field name and grouped under area comments. The fields are not readonly, so any code can
 * reassign an identifier.
 */
using UnityEngine;
using Umeng;

public class AnalyticsEventManager {
	//账号
	public static string LogoutAccount = "LogoutAccount";

	//好友
	public static string OpenFriendInterface = "OpenFriendInterface";

	//消息
	public static string OpenMailByChallengeHistoryInterface = "OpenMailByChallengeHistoryInterface";
	public static string OpenMailByNewChallengeInterface = "OpenMailByNewChallengeInterface";
	public static string OpenMailByNormalInterface = "OpenMailByNormalInterface";

	//个人
	public static string OpenSelfInfoInterface = "OpenSelfInfoInterface";
	public static string OpenFriendInfoInterface = "OpenFriendInfoInterface";

	//题库
	public static string OpenProposeQuestionInterface = "OpenProposeQuestionInterface";

	//排行
	public static string OpenRankByCompanyInterface = "OpenRankByCompanyInterface";
	public static string OpenRankByPersonalInterface = "OpenRankByPersonalInterface";

	//战斗
	public static string ExitGame = "ExitGame";
	/// <summary>
	/// Despite the Count suffix, these are only name strings. Nothing in this class tallies
	/// anything.
	/// </summary>
	public static string MatchByPlayerCount = "MatchByPlayerCount";
	public static string MatchByRobotCount = "MatchByRobotCount";
	public static string JoinChallengeCount = "JoinChallengeCount";
	public static string JoinPracticeCount = "JoinPracticeCount";
	public static string JoinndlessCount = "JoinndlessCount";
}
