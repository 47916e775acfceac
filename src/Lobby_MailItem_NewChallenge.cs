/*
 * Shows one incoming-challenge mail row and handles accepting or refusing it by mail id. Initial
 * stores the row index and bean and shows both buttons only while the mail is unread. A refusal
 * that returns 200 hides the buttons, marks the mail read and writes the bean back through
 * Lobby_MailManager.Modify. Accepting with 200 sets up the battle state and loads Scene_Battle.
 * RefuseFinish and AgreeFinish remove the row from the list.
 */
using Joker.JokerJson;
using Joker.Network;
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// 好友发来新的挑战
/// </summary>
public class Lobby_MailItem_NewChallenge : MonoBehaviour
{
    #region  UI Widget
    [SerializeField]
    private tk2dBaseSprite playerPhoto;
    [SerializeField]
    private tk2dDynamicText textChallengerNickname;
    [SerializeField]
    private tk2dDynamicText textQuestionType;
    [SerializeField]
    private tk2dDynamicText textQuestionTypeLevel;
    [SerializeField]
    private tk2dUIProgressBar questionTypeLevelProgress;
    [SerializeField]
    private tk2dDynamicText textTime;
    [SerializeField]
    private tk2dBaseSprite itemBackground;

    [SerializeField]
    private GameObject buttonRefuse;
    [SerializeField]
    private GameObject buttonAgree;
    #endregion

    private int itemIndex;
    private NetworkData_MailNewChallengeItemBean mailBean;
    /// <summary>
    /// Its local position is handed to Lobby_MailManager.RemoveItem when the row is removed.
    /// </summary>
    [SerializeField]
    private Transform itemContext;

    public void SetItemIndex(int itemIndex)
    {
        this.itemIndex = itemIndex;
    }

    public void Initial(int itemIndex, NetworkData_MailNewChallengeItemBean mailBean)
    {
        this.itemIndex = itemIndex;
        this.mailBean = mailBean;

        // Unlike the history row, this row also sets the challenger's photo and nickname.
        playerPhoto.SetSprite(mailBean.mailPhoto);
        textChallengerNickname.SetText(mailBean.challengerNickname);
        textQuestionType.SetText(LocalData_QuestionTypeManager.GetQuestionType(mailBean.questionType).typeName);

        textQuestionTypeLevel.SetText("lv" + mailBean.questionTypeLevel.ToString());

        // Same fill rule as the history row: current over max, and 0 unless both are above zero.
        if (mailBean.questionTypeCurrentExperience > 0 && mailBean.questionTypeMaxExperience > 0)
            questionTypeLevelProgress.Value = mailBean.questionTypeCurrentExperience * 1.0f / (mailBean.questionTypeMaxExperience * 1.0f);
        else
            questionTypeLevelProgress.Value = 0.0f;

        textTime.SetText(mailBean.mailTime);

        // Alternating stripe: odd rows are faded to alpha 180/255 and mirrored by an x scale of
        // -1.
        if (itemIndex % 2 == 0)
        {
            itemBackground.color = UnityEngine.Color.white;
            itemBackground.transform.localScale = UnityEngine.Vector2.one;
        }
        else
        {
            itemBackground.color = new UnityEngine.Color(1, 1, 1, 180f / 255f);
            itemBackground.transform.localScale = new UnityEngine.Vector2(-1, 1);
        }



        // isRead also marks the challenge as answered: once it is true, the row offers neither
        // button.
        buttonRefuse.SetActive(!mailBean.isRead);
        buttonAgree.SetActive(!mailBean.isRead);
    }

    /// <summary>
    /// 拒绝按钮事件
    /// </summary>
    private void RefuseEvent()
    {
        // The overlay is closed at the end of the callback for every code, including codes with no
        // branch.
        LoadingManager.Instance.Open();
        NetworkData_ChallengeManager.RefuseChallengeByMailNewChallenge(PlayerInfoManager.GetSelfPlayerInfo().GetPlayerId(), mailBean.mailId, (int stateCode) =>
        {
            // Only 200 changes the bean; the error branches leave isRead false, so the buttons
            // stay available.
            if (stateCode == 200)
            {
                buttonAgree.SetActive(false);
                buttonRefuse.SetActive(false);

                mailBean.isRead = true;
                Lobby_MailManager.Instance.Modify(itemIndex, mailBean);

            }
            else if (stateCode == 1014)
            {//用户已在挑战
                // Codes 1014, 1008 and 500 call CloseChallenge, which already opens the
                // NetworkTimeout prompt, and then open their own prompt.
                CloseChallenge();
                //已在挑战
                SingletonManager<PromptBoxManager>.Instance.Open(PromptIdManager.EnemyMatching);

            }
            else if (stateCode == 1008)
            {//用户已被逃
                CloseChallenge();
                //被逃跑简短提示
                SingletonManager<PromptBoxManager>.Instance.Open(PromptIdManager.PhysicalNoEnough);

            }
            else if (stateCode == 500)
            {//服务器异常
                CloseChallenge();
                //服务器异常，挑战失败
                SingletonManager<PromptBoxManager>.Instance.Open(PromptIdManager.OtherError);
            }

            LoadingManager.Instance.Close();
        });
    }

    /// <summary>
    /// Removes this row from the list at itemIndex, using the local position of itemContext.
    /// </summary>
    private void RefuseFinish()
    {
        Lobby_MailManager.Instance.RemoveItem(itemIndex, itemContext.localPosition);
    }


    /// <summary>
    /// 应战按钮事件
    /// </summary>
    private void AgreeEvent()
    {
        LoadingManager.Instance.Open();
        NetworkData_ChallengeManager.StartChallengeByMailNewChallenge(PlayerInfoManager.GetSelfPlayerInfo().GetPlayerId(),
            mailBean.mailId, (int stateCode, JsonObject matchResultData) =>
            {
                // On 200 the reply must hold matchId and questionNum. The battle state is filled
                // in before Scene_Battle loads, with the match type set to Friend.
                if (stateCode == 200)
                {//挑战开始
                    BattleManager.Instance.SetQuestionTypeId(mailBean.questionType);
                    Battle_MatchInfo.SetMatchId(Convert.ToInt32(matchResultData["matchId"]));
                    ToolManager.AnalysisPlayerInfos(matchResultData);
                    BattleManager.Instance.SetMatchType(eMatchType.Friend);
                    BattleManager.Instance.SetQuestionCount(Convert.ToInt32(matchResultData["questionNum"]));

                    SceneManager.LoadScene("Scene_Battle");

                }
                else if (stateCode == 1014)
                {//用户已在挑战
                    CloseChallenge();
                    //已在挑战
                    SingletonManager<PromptBoxManager>.Instance.Open(PromptIdManager.EnemyMatching);

                }
                else if (stateCode == 1008)
                {//用户已被逃
                    CloseChallenge();
                    //被逃跑简短提示
                    SingletonManager<PromptBoxManager>.Instance.Open(PromptIdManager.PhysicalNoEnough);

                }
                else if (stateCode == 500)
                {//服务器异常
                    CloseChallenge();
                    //服务器异常，挑战失败
                    SingletonManager<PromptBoxManager>.Instance.Open(PromptIdManager.OtherError);
                }

                LoadingManager.Instance.Close();
            });
    }

    /// <summary>
    /// Removes the onMatchBegin handler and the startChallengeOffLine send callback, opens the
    /// NetworkTimeout prompt and closes the loading overlay; it does not close the find panel.
    /// </summary>
    private void CloseChallenge()
    {
        JokerNetwork.RemoveReceive("onMatchBegin");
        JokerNetwork.RemoveSendCallback("logic.matchHandler.startChallengeOffLine");

        SingletonManager<PromptBoxManager>.Instance.Open(PromptIdManager.NetworkTimeout);
        LoadingManager.Instance.Close();
    }

    /// <summary>
    /// Removes the same handlers, then sends cancelMatch with our player id and closes the find
    /// panel.
    /// </summary>
    private void CancelChallenge()
    {
        JokerNetwork.RemoveReceive("onMatchBegin");
        JokerNetwork.RemoveSendCallback("logic.matchHandler.startChallengeOffLine");

        JsonObject receiveJsonObject = new JsonObject();
        receiveJsonObject.Add("playerId", PlayerInfoManager.GetSelfPlayerInfo().GetPlayerId());
        JokerNetwork.Send("logic.matchHandler.cancelMatch", receiveJsonObject);
        Lobby_FindManager.Instance.Close();
    }

    /// <summary>
    /// Removes the row at itemIndex, the same way RefuseFinish does.
    /// </summary>
    private void AgreeFinish()
    {
        Lobby_MailManager.Instance.RemoveItem(itemIndex, itemContext.localPosition);
    }
}
