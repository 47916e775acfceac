/*
 * Drives the lobby challenge panel for three modes. Initial stores the mode, shows the title and a
 * single start button for it, and passes the mode to the question-type selector so that it loads
 * the matching list. ChallengeEvent later reads that stored mode and the selector's current
 * question type id. For Normal it opens the searching panel and asks the server for a random
 * match, then either configures BattleManager and loads the battle scene or ends the wait and
 * shows a prompt. For Practice it fills both player slots locally and loads the practice scene.
 */
using System;
using Joker.JokerJson;
using Joker.Network;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// 挑战界面管理类
/// </summary>
public class Lobby_ChallengeManager : MonoBehaviour
{
    /// <summary>
    /// 实例化
    /// </summary>
    public static Lobby_ChallengeManager Instance;

    /// <summary>
    /// 标题
    /// </summary>
    [SerializeField]
    private tk2dBaseSprite spriteTitle;

    /// <summary>
    /// 按钮-好友对战
    /// </summary>
    [SerializeField]
    private GameObject buttonChallenge_Friend;

    /// <summary>
    /// 按钮-快速开始
    /// </summary>
    [SerializeField]
    private GameObject buttonQuickStart;

    /// <summary>
    /// 当前类型
    /// </summary>
    private eChallengeType challengeType;

    /// <summary>
    /// 问题类型
    /// </summary>
    [SerializeField]
    private Lobby_ChallengeSelectQuestionTypeManager questionTypeManager;

    /// <summary>
    /// 发送的数据
    /// </summary>
    JsonObject sendData = new JsonObject();

    /// <summary>
    /// Awake
    /// </summary>
    void Awake()
    {
        // Publishes this panel through the static Instance; an instance that wakes later replaces
        // it.
        Instance = this;
    }

    /// <summary>
    /// 开启
    /// </summary>
    public void Initial(eChallengeType challengeType)
    {
        // Stored for ChallengeEvent, which branches on it when the player presses start, so
        // Initial must run before that.
        this.challengeType = challengeType;

        // A value other than these three cases leaves the buttons and title as they were, but the
        // selector below is still initialised.
        switch (challengeType)
        {
            case eChallengeType.Normal:
                
                OpenChallengeNormal();
                break;
            case eChallengeType.Friend:
                
                OpenChallengeFriend();
                break;
            case eChallengeType.Practice:
                OpenPractice();
                break;
        }

        // Runs for every mode after the layout and reloads the question-type list: local data for
        // Practice, a server request otherwise.
        questionTypeManager.Initial(challengeType);
    }

    /// <summary>
    /// 开启快速挑战
    /// </summary>
    void OpenChallengeNormal()
    {
        // Hides both buttons first, so exactly one of them ends up visible.
        Reset();

        spriteTitle.SetSprite("Text_Challenge");
        buttonQuickStart.SetActive(true);
        // All three layouts put their single button at the same local position, (-67, -365).
        buttonQuickStart.transform.localPosition = new Vector2(-67f, -365f);
    }

    /// <summary>
    /// 开启好友挑战
    /// </summary>
    void OpenChallengeFriend()
    {
        Reset();

        spriteTitle.SetSprite("Text_Challenge_Friend");
        buttonChallenge_Friend.SetActive(true);
        buttonChallenge_Friend.transform.localPosition = new Vector2(-67f, -365f);
    }

    /// <summary>
    /// 开启练习
    /// </summary>
    void OpenPractice()
    {
        Reset();

        spriteTitle.SetSprite("Text_Practice");
        buttonQuickStart.SetActive(true);
        buttonQuickStart.transform.localPosition = new Vector2(-67f, -365f);
    }

    /// <summary>
    /// 挑战事件
    /// </summary>
    void ChallengeEvent()
    {
        // Branches on the mode saved by Initial; the Friend case does nothing here except the
        // start sound played at the end, which plays for every mode.
        switch (challengeType)
        {
            case eChallengeType.Normal:
                
                // Shows the searching panel before the request and gives it CancelChallenge to
                // call if the player backs out.
                Lobby_FindManager.Instance.Open(CancelChallenge);

                // Sends the player's id, role and clothing plus the id the selector currently
                // reports; the lambda runs when the server replies, after this method has already
                // returned and played its sound.
                NetworkData_ChallengeManager.StartChallengeByRandom(PlayerInfoManager.GetSelfPlayerInfo().GetPlayerId(), PlayerInfoManager.GetSelfPlayerInfo().GetPlayerRole(),
                    PlayerInfoManager.GetSelfPlayerInfo().GetPlayerClothe(), questionTypeManager.GetQuestionTypeId(), (stateCode, matchResultData) =>
                {
                    // Only codes 200, 1014, 1008 and 500 are handled; on 200 the reply's matchId,
                    // player infos and questionNum configure BattleManager before the scene
                    // switch.
                    if (stateCode == 200)//StateCode.OK
                    {
                        BattleManager.Instance.SetQuestionTypeId(questionTypeManager.GetQuestionTypeId());
                        Battle_MatchInfo.SetMatchId(Convert.ToInt32(matchResultData["matchId"]));

                        ToolManager.AnalysisPlayerInfos(matchResultData);

                        BattleManager.Instance.SetMatchType(eMatchType.Challenge);
                        BattleManager.Instance.SetQuestionCount(Convert.ToInt32(matchResultData["questionNum"]));

                        SceneManager.LoadScene("Scene_Battle");
                    }
                    else if (stateCode == 1014)
                    {
                        // Each failure path first removes the match handlers and closes the
                        // searching panel through CloseChallenge, then opens its own prompt.
                        CloseChallenge();
                        SingletonManager<PromptBoxManager>.Instance.Open(PromptIdManager.EnemyMatching);
                    }
                    else if (stateCode == 1008)
                    {
                        CloseChallenge();
                        SingletonManager<PromptBoxManager>.Instance.Open(PromptIdManager.PhysicalNoEnough);
                    }
                    else if (stateCode == 500)
                    {
                        CloseChallenge();
                        SingletonManager<PromptBoxManager>.Instance.Open(PromptIdManager.OtherError);
                    }
                });
                break;
            case eChallengeType.Friend:
                break;
            case eChallengeType.Practice:
                
                // Practice needs no server: the "our" slot is filled field by field from the
                // signed-in player's info.
                PlayerInfoManager.GetOurPlayerInfo().SetPlayerId(PlayerInfoManager.GetSelfPlayerInfo().GetPlayerId());
                PlayerInfoManager.GetOurPlayerInfo().SetPlayerNickname(PlayerInfoManager.GetSelfPlayerInfo().GetPlayerNickname());
                PlayerInfoManager.GetOurPlayerInfo().SetPlayerTitle(PlayerInfoManager.GetSelfPlayerInfo().GetPlayerTitle());
                PlayerInfoManager.GetOurPlayerInfo().SetPlayerRole(PlayerInfoManager.GetSelfPlayerInfo().GetPlayerRole());
                PlayerInfoManager.GetOurPlayerInfo().SetPlayerClothe(PlayerInfoManager.GetSelfPlayerInfo().GetPlayerClothe());
                PlayerInfoManager.GetOurPlayerInfo().SetPlayerLevel(PlayerInfoManager.GetSelfPlayerInfo().GetPlayerLevel());
                PlayerInfoManager.GetOurPlayerInfo().SetVictoryProbability(PlayerInfoManager.GetSelfPlayerInfo().GetVictoryProbability());
                PlayerInfoManager.GetOurPlayerInfo().SetCorrectProbability(PlayerInfoManager.GetSelfPlayerInfo().GetCorrectProbability());
                PlayerInfoManager.GetOurPlayerInfo().SetAverageAnswerTime(PlayerInfoManager.GetSelfPlayerInfo().GetAverageAnswerTime());

                // The opponent takes nickname, role and clothing from a random role, gets a fixed
                // id, title and level 10, and copies the player's own win rate, accuracy and
                // answer time.
                RoleBean roleBean = RoleManager.Instance.GetRandomRole();

                PlayerInfoManager.GetEnemyPlayerInfo().SetPlayerId("123456");
                PlayerInfoManager.GetEnemyPlayerInfo().SetPlayerNickname(roleBean.roleNickname);
                PlayerInfoManager.GetEnemyPlayerInfo().SetPlayerTitle("小法官");
                PlayerInfoManager.GetEnemyPlayerInfo().SetPlayerRole(roleBean.roleId);
                PlayerInfoManager.GetEnemyPlayerInfo().SetPlayerClothe(roleBean.roleClothe);
                PlayerInfoManager.GetEnemyPlayerInfo().SetPlayerLevel(10);
                PlayerInfoManager.GetEnemyPlayerInfo().SetVictoryProbability(PlayerInfoManager.GetSelfPlayerInfo().GetVictoryProbability());
                PlayerInfoManager.GetEnemyPlayerInfo().SetCorrectProbability(PlayerInfoManager.GetSelfPlayerInfo().GetCorrectProbability());
                PlayerInfoManager.GetEnemyPlayerInfo().SetAverageAnswerTime(PlayerInfoManager.GetSelfPlayerInfo().GetAverageAnswerTime());
                
                BattleManager.Instance.SetQuestionTypeId(questionTypeManager.GetQuestionTypeId());
                BattleManager.Instance.SetMatchType(eMatchType.Practice);
                // Practice passes -1 as the question count, where Normal uses the server's
                // questionNum.
                BattleManager.Instance.SetQuestionCount(-1);

                SceneManager.LoadScene("Scene_BattleByPractice");
                break;
        }

        SingletonManager<AudioManager>.Instance.Play(AudioContextManager.Lobby_ButtonStart);
    }

    /// <summary>
    /// 挑战好友事件
    /// </summary>
    void ChallengeFriendEvent()
    {
        // Only hands off to the lobby's friend view; no match request starts here.
        LobbyManager.Instance.OpenFriend();
    }

    /// <summary>
    /// 关闭挑战界面
    /// </summary>
    void CloseChallenge()
    {
        // Removes the receive handler for onMatchBegin and the send callback for the join route,
        // then opens the network-timeout prompt and closes the searching panel.
        JokerNetwork.RemoveReceive("onMatchBegin");
        JokerNetwork.RemoveSendCallback("logic.matchHandler.join");

        SingletonManager<PromptBoxManager>.Instance.Open(PromptIdManager.NetworkTimeout);
        Lobby_FindManager.Instance.Close();
    }

    /// <summary>
    /// 取消挑战匹配
    /// </summary>
    void CancelChallenge()
    {
        // Same handler removal as CloseChallenge, but instead of a prompt it sends a cancelMatch
        // message carrying the player id before closing the searching panel.
        JokerNetwork.RemoveReceive("onMatchBegin");
        JokerNetwork.RemoveSendCallback("logic.matchHandler.join");

        JsonObject cancelData = new JsonObject();
        cancelData.Add("playerId", PlayerInfoManager.GetSelfPlayerInfo().GetPlayerId());
        JokerNetwork.Send("logic.matchHandler.cancelMatch", cancelData);

        Lobby_FindManager.Instance.Close();
    }

    /// <summary>
    /// 重置
    /// </summary>
    void Reset()
    {
        // Called at the start of each Open method so the previous mode's button does not stay
        // visible.
        buttonChallenge_Friend.SetActive(false);
        buttonQuickStart.SetActive(false);
    }

    void OnDestroy()
    {
        
    }
}
