/*
 * Shows one row of the challenge-history mail list and handles its three buttons. Initial must run
 * before any button handler, because every handler reads the stored bean and row index.
 * Challenging again opens the find panel and, after a short delay, sends a challenge at the same
 * opponent; on success it sets up the battle state and loads Scene_Battle, and on failure it drops
 * the match handlers and closes the panel. The PK-result button fetches the result once, caches it
 * on the bean and in Lobby_MailManager under the row index, then passes it as a Hashtable to
 * Battle_ResultManager. Adding a friend updates the bean the same way.
 */
using Joker.JokerJson;
using Joker.Network;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Row view bound to one NetworkData_MailChallengeHistoryItemBean; the bean is changed in place by
/// the button handlers and written back with Lobby_MailManager.Modify.
/// </summary>
public class Lobby_MailItem_ChallengeHistory : MonoBehaviour
{

    #region  UI Widget
    [SerializeField]
    private tk2dBaseSprite playerPhoto;
    [SerializeField]
    private tk2dDynamicText textQuestionType;
    [SerializeField]
    private tk2dDynamicText textQuestionTypeLevel;
    [SerializeField]
    private tk2dUIProgressBar questionTypeLevelProgress;
    [SerializeField]
    private tk2dDynamicText textResult;
    [SerializeField]
    private tk2dDynamicText textEnemy;
    [SerializeField]
    private tk2dDynamicText textTime;
    [SerializeField]
    private tk2dBaseSprite itemBackground;

    [SerializeField]
    private GameObject buttonAddFriend;
    [SerializeField]
    private GameObject buttonPKResult;
    [SerializeField]
    private GameObject buttonAgainChallenge;

    /// <summary>
    /// Slot positions for the row's buttons: entry 0 holds either the challenge-again or the
    /// add-friend button, and entry 1 always holds the PK-result button, so the array needs at
    /// least two entries or Initial throws.
    /// </summary>
    [SerializeField]
    private Vector3[] buttonPositions;
    #endregion

    /// <summary>
    /// Row position in the mail list; it picks the background stripe and is the key that Modify
    /// uses to store the changed bean.
    /// </summary>
    private int itemIndex;
    private NetworkData_MailChallengeHistoryItemBean mailBean;

    /// <summary>
    /// Changes only the stored index; the background stripe keeps its look until Initial runs
    /// again.
    /// </summary>
    public void SetItemIndex(int itemIndex)
    {
        this.itemIndex = itemIndex;
    }

    public void Initial(int itemIndex, NetworkData_MailChallengeHistoryItemBean mailBean)
    {
        this.itemIndex = itemIndex;
        this.mailBean = mailBean;

        textQuestionType.SetText(LocalData_QuestionTypeManager.GetQuestionType(mailBean.questionType).typeName);
        textQuestionTypeLevel.SetText("lv" + mailBean.questionTypeLevel.ToString());

        // Fill is current experience divided by max as floats, for example 30 of 120 gives 0.25.
        // Both must be above zero, otherwise the bar is set to 0, which also keeps a zero max from
        // being divided by.
        if (mailBean.questionTypeCurrentExperience > 0 && mailBean.questionTypeMaxExperience > 0)
            questionTypeLevelProgress.Value = mailBean.questionTypeCurrentExperience * 1.0f / (mailBean.questionTypeMaxExperience * 1.0f);
        else
            questionTypeLevelProgress.Value = 0.0f;

        // matchResult -1, 0, 1 and 2 pick the label and color. On a refusal the nickname goes into
        // the result text and the fixed phrase into the enemy text, the reverse of the other
        // cases. Any other value leaves both texts as they were.
        if (mailBean.matchResult == -1)
        {//拒绝挑战
            textResult.SetText(mailBean.challengerNickname);
            textResult.SetColor(ValueManager.refuseColor);
            textEnemy.SetText("拒绝了您的挑战");

        }
        else if (mailBean.matchResult == 0)
        {//败了挑战的
            textResult.SetText("您败给了：");
            textResult.SetColor(ValueManager.failureColor);
            textEnemy.SetText(mailBean.challengerNickname);

        }
        else if (mailBean.matchResult == 1)
        {//赢了挑战的
            textResult.SetText("您战胜了：");
            textResult.SetColor(ValueManager.victoryColor);
            textEnemy.SetText(mailBean.challengerNickname);

        }
        else if (mailBean.matchResult == 2)
        {//打平了挑战
            textResult.SetText("您打平了：");
            textResult.SetColor(ValueManager.tiedColor);
            textEnemy.SetText(mailBean.challengerNickname);
        }

        textTime.SetText(mailBean.mailTime);

        // Even rows are opaque at normal scale. Odd rows use alpha 180/255 (about 0.71) and are
        // mirrored by an x scale of -1, so index 3 is faded and flipped.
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


        // Exactly one of the challenge-again and add-friend buttons is shown, always in slot 0,
        // depending on isFriend; the PK-result button is always shown in slot 1.
        if (mailBean.isFriend)
        {//按钮显示框
            buttonAgainChallenge.SetActive(true);
            buttonAgainChallenge.transform.localPosition = buttonPositions[0];

            buttonPKResult.SetActive(true);
            buttonPKResult.transform.localPosition = buttonPositions[1];

            buttonAddFriend.SetActive(false);

        }
        else
        {
            buttonAddFriend.SetActive(true);
            buttonAddFriend.transform.localPosition = buttonPositions[0];

            buttonPKResult.SetActive(true);
            buttonPKResult.transform.localPosition = buttonPositions[1];

            buttonAgainChallenge.SetActive(false);
        }
    }


    /// <summary>
    /// 挑战按钮事件
    /// </summary>
    private void ChallengeEvent()
    {
        // Only friends can be challenged from this row; other players get the NotFriend prompt.
        // The find panel gets CancelChallenge as its callback, so closing it withdraws the match
        // request.
        if (mailBean.isFriend)
        {
            Lobby_FindManager.Instance.Open(CancelChallenge);

            // The challenge is sent 0.5 seconds after the panel opens. It carries our own id, role
            // and clothe plus the opponent's challengerId and the question type of the old match.
            CountdownManager.Instance.StartCountdown(0.5f, () =>
            {//延迟发送挑战
                NetworkData_ChallengeManager.StartChallengeByDesignated(
                    PlayerInfoManager.GetSelfPlayerInfo().GetPlayerId(),
                    PlayerInfoManager.GetSelfPlayerInfo().GetPlayerRole(),
                    PlayerInfoManager.GetSelfPlayerInfo().GetPlayerClothe(),
                    mailBean.challengerId,
                    mailBean.questionType, (int stateCode, JsonObject matchResultData) =>
                    {
                        // On 200 the match data must hold matchId and questionNum. The question
                        // type, match id, player infos, Friend match type and question count are
                        // all set before the scene loads, so Scene_Battle can read them.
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
                            // Codes 1014, 1008 and 500 each call CloseChallenge and then open
                            // their own prompt. Any other code does nothing here, so the find
                            // panel stays open.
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
                    });
            });
        }
        else
        {//非好友
            SingletonManager<PromptBoxManager>.Instance.Open(PromptIdManager.NotFriend);
        }
    }

    /// <summary>
    /// Removes the onMatchBegin receive handler and the challengeFriend send callback so that a
    /// late reply is not handled, opens the NetworkTimeout prompt and closes the find panel.
    /// Callers open their own prompt after this one.
    /// </summary>
    private void CloseChallenge()
    {
        JokerNetwork.RemoveReceive("onMatchBegin");
        JokerNetwork.RemoveSendCallback("logic.matchHandler.challengeFriend");

        SingletonManager<PromptBoxManager>.Instance.Open(PromptIdManager.NetworkTimeout);
        Lobby_FindManager.Instance.Close();
    }

    /// <summary>
    /// Cancel callback of the find panel: it removes the same two handlers, sends cancelMatch with
    /// our player id and closes the panel without any prompt.
    /// </summary>
    private void CancelChallenge()
    {
        JokerNetwork.RemoveReceive("onMatchBegin");
        JokerNetwork.RemoveSendCallback("logic.matchHandler.challengeFriend");

        JsonObject receiveJsonObject = new JsonObject();
        receiveJsonObject.Add("playerId", PlayerInfoManager.GetSelfPlayerInfo().GetPlayerId());
        JokerNetwork.Send("logic.matchHandler.cancelMatch", receiveJsonObject);
        Lobby_FindManager.Instance.Close();

    }

    /// <summary>
    /// pk结果按钮事件
    /// </summary>
    private void PKResultEvent()
    {
        // resultData acts as a cache, so the request goes out only until the first successful
        // fetch, and later presses reuse the stored result.
        if (mailBean.resultData != null)
        {//如果有结果数据直接显示
            DesplayPKResult();

        }
        else
        {//如果没有保存过则发送请求获取
            LoadingManager.Instance.Open();
            // The loading overlay covers the request and is closed before the reply is checked. A
            // null reply counts as a failure and opens the NetworkTimeout prompt.
            NetworkData_MailManager.GetBattleResult(PlayerInfoManager.GetSelfPlayerInfo().GetPlayerId(), mailBean.mailId, (JsonObject jsonObject) =>
            {
                LoadingManager.Instance.Close();
                if (jsonObject != null)
                {
                    mailBean.resultData = jsonObject;
                    // Writing the bean back under itemIndex keeps the cached result in the mail
                    // manager, so a rebuilt row does not fetch it again.
                    Lobby_MailManager.Instance.Modify(itemIndex, mailBean);
                    DesplayPKResult();
                }
                else
                {
                    //网络连接失败
                    SingletonManager<PromptBoxManager>.Instance.Open(PromptIdManager.NetworkTimeout);
                }
            });
        }
    }

    /// <summary>
    /// 显示结果
    /// </summary>
    private void DesplayPKResult()
    {
        // Turns resultData["detail"] into the Hashtable that Battle_ResultManager.OpenReward
        // reads. The detail object must hold exp, huatiExp and matchResult; rewards and
        // questionContexts are optional.
        if (mailBean.resultData != null)
        {
            JsonObject detailAddObject = (JsonObject)mailBean.resultData["detail"];

            Hashtable hashtable = new Hashtable();
            // The match type passed to the result screen is always Challenge here, whatever kind
            // of match the mail came from.
            eMatchType matchType = eMatchType.Challenge;
            int roleGetExperience = Convert.ToInt32(detailAddObject["exp"]);
            int questionTypeGetExperience = Convert.ToInt32(detailAddObject["huatiExp"]);
            int battleResult = Convert.ToInt32(detailAddObject["matchResult"]);
            bool isFriend = mailBean.isFriend;

            List<Battle_QuestionBean> questionBeans = new List<Battle_QuestionBean>();
            List<int> answerIndexs = new List<int>();

            // Each reward key is an article id, looked up locally, and its value becomes
            // articleCount on that article bean.
            if (detailAddObject.ContainsKey("rewards"))
            {//奖励物品
                List<LocalData_ArticleBean> rewardArticleBeans = new List<LocalData_ArticleBean>();

                JsonObject rewardJsonObject = (JsonObject)detailAddObject["rewards"];
                foreach (string key in rewardJsonObject.Keys)
                {
                    LocalData_ArticleBean articleBean = LocalData_ArticleManager.GetArticle(key);
                    articleBean.articleCount = Convert.ToInt32(rewardJsonObject[key]);
                    rewardArticleBeans.Add(articleBean);
                }

                hashtable.Add("rewardArticles", rewardArticleBeans);
            }

            if (detailAddObject.ContainsKey("questionContexts"))
            {//问题解析

                // Each question is rebuilt with the right answer in slot 0 and three empty
                // strings, so correctAnswerIndex is always 0. The countdown comes from the length
                // of the question text.
                JsonArray jsonArray = (JsonArray)detailAddObject["questionContexts"];
                for (int i = 0; i < jsonArray.Count; i++)
                {
                    Battle_QuestionBean questionBean = new Battle_QuestionBean();
                    JsonObject questionJsonObject = (JsonObject)jsonArray[i];
                    questionBean.questionContext = (string)questionJsonObject["question"];
                    questionBean.answerContexts = new string[] { (string)questionJsonObject["rightAnswer"], string.Empty, string.Empty, string.Empty };
                    questionBean.countdownTime = ToolManager.GetCountdown(questionBean.questionContext.Length);
                    questionBean.correctAnswerIndex = 0;


                    int selectAnswer = Convert.ToInt32(questionJsonObject["select"]);
                    questionBean.questionAnnotation = (string)questionJsonObject["anlysis"];
                    questionBeans.Add(questionBean);

                    // A select of 1 maps to answer index 0, the right answer. Any other value maps
                    // to index 1, an empty slot, so select 0 is recorded as index 1 and the answer
                    // shows as wrong.
                    if (selectAnswer == 1)
                        answerIndexs.Add(0);
                    else
                        answerIndexs.Add(1);
                }

            }

            // Score, right, wrong and the current exp values are passed as 0 and both levels as 1;
            // only the gained experience amounts and the battle result come from the server.
            hashtable.Add("matchType", matchType);
            hashtable.Add("score", 0);
            hashtable.Add("right", 0);
            hashtable.Add("wrong", 0);
            hashtable.Add("battleResult", battleResult);
            hashtable.Add("questionContexts", questionBeans);
            hashtable.Add("answerIndexs", answerIndexs);
            hashtable.Add("enemyNickname", mailBean.challengerNickname);
            hashtable.Add("isFriend", isFriend);

            hashtable.Add("roleId", PlayerInfoManager.GetSelfPlayerInfo().GetPlayerRole());
            hashtable.Add("questionTypeId", mailBean.questionType);

            hashtable.Add("roleLevel", 1);
            hashtable.Add("exp", 0);
            hashtable.Add("roleGetExperience", roleGetExperience);

            hashtable.Add("questionTypeLevel", 1);
            hashtable.Add("huatiExp", 0);
            hashtable.Add("questionTypeGetExperience", questionTypeGetExperience);
            hashtable.Add("enemyPlayerId", mailBean.challengerId);
            hashtable.Add("isJumpScene", false);

            Battle_ResultManager.Instance.OpenReward(hashtable);
        }
        else
        {
            //暂时无结果可以查看
            SingletonManager<PromptBoxManager>.Instance.Open(PromptIdManager.DataError);
        }
    }

    /// <summary>
    /// 添加好友按钮事件
    /// </summary>
    private void AddFriendEvent()
    {
        // Robot opponents skip the network call: the bean is marked as a friend locally, the
        // button is hidden and the RequestSend prompt is opened.
        if (!mailBean.isRobot)
        {
            LoadingManager.Instance.Open();
            // The loading overlay is closed first in the callback. Any code other than 200 opens
            // the NetworkTimeout prompt and leaves the bean unchanged.
            NetworkData_FriendManager.AddFriend(PlayerInfoManager.GetSelfPlayerInfo().GetPlayerId(),
                mailBean.challengerId, (int stateCode) =>
                {
                    LoadingManager.Instance.Close();
                    if (stateCode == 200)
                    {//发送成功
                        // Only the add-friend button is hidden here. The challenge-again button
                        // stays inactive until Initial runs again with the changed bean.
                        mailBean.isFriend = true;
                        Lobby_MailManager.Instance.Modify(itemIndex, mailBean);
                        buttonAddFriend.SetActive(false);
                        //发送成功
                        SingletonManager<PromptBoxManager>.Instance.Open(PromptIdManager.SuccessAddFriend);

                    }
                    else
                    {
                        //添加好友失败
                        SingletonManager<PromptBoxManager>.Instance.Open(PromptIdManager.NetworkTimeout);
                    }
                });
        }
        else
        {
            mailBean.isFriend = true;
            Lobby_MailManager.Instance.Modify(itemIndex, mailBean);
            buttonAddFriend.SetActive(false);
            //该好友是机器人，不能添加
            SingletonManager<PromptBoxManager>.Instance.Open(PromptIdManager.RequestSend);
        }
    }
}
