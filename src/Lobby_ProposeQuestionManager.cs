/*
 * Runs the question proposal panel: on enable it clears both inputs and asks the server for the
 * player's proposal counts, which it keeps in three fields. LateUpdate shows a character count for
 * each input on every frame. SubmitEvent sends a non-empty question and answer without waiting for
 * a reply. It then raises the kept counts locally, so the displayed numbers go up without another
 * request.
 */
using UnityEngine;
using System;

/// <summary>
/// 功能：题目提案系统
/// </summary>
public class Lobby_ProposeQuestionManager : MonoBehaviour 
{
    [SerializeField]
    private tk2dUIDynamicTextInput textQuestion;            // 题干输入信息

    [SerializeField]
    private tk2dUIDynamicTextInput textAnswer;              // 答案输入信息

    [SerializeField]
    private tk2dDynamicText textQuestionPrompt;             // 题干输入提示

    [SerializeField]
    private tk2dDynamicText textAnswerPrompt;               // 答案输入提示

    [SerializeField]
    private tk2dDynamicText textQuestionTotalCount;         // 题目总数

    [SerializeField]
    private tk2dDynamicText textReviewringCount;            // 正在审核数量

    [SerializeField]
    private tk2dDynamicText textReviewPassCount;            // 已审核通过的数量


    



    /// <summary>
    /// Set from the GetQACount reply and raised locally by SubmitEvent after each submission.
    /// </summary>
    private int questionTotalCount;         // 题目总数量

    private int reviewringCount;            // 正在审核题目数量

    private int reviewPassCount;            // 已审核通过题目的数量

    private Joker.JokerJson.JsonObject sendData = new Joker.JokerJson.JsonObject();     // 发送数据



    #region 继承方法

    void OnEnable()
    {
        // 界面数据统计
        AnalyticsManager.Instance.InvokeEvent(AnalyticsEventManager.OpenProposeQuestionInterface);

        // 清除所有输入内容
        Clear();

        // 异步获取提案统计信息
        Joker.Network.JokerNetwork.RemoveSendCallback("logic.playerHandler.GetQACount");
        // sendData is shared with SubmitEvent, so it is cleared before each use to drop keys from
        // the previous request.
        sendData.Clear();
        sendData.Add("playerId", PlayerInfoManager.GetSelfPlayerInfo().GetPlayerId());
        Joker.Network.JokerNetwork.Send("logic.playerHandler.GetQACount", sendData, delegate(Joker.JokerJson.JsonObject jsonObject)
        {
            // 检测数据合法性
            if (!Joker.Network.JokerNetwork.CheckDataLegitimacy(jsonObject))
            {
                // 初始化
                questionTotalCount = 0;
                reviewringCount = 0;
                reviewPassCount = 0;
           
                // 显示数字
                textQuestionTotalCount.SetText(questionTotalCount.ToString());
                textReviewringCount.SetText(reviewringCount.ToString());
                textReviewPassCount.SetText(reviewPassCount.ToString());
            }
            else
            {
                // 保存数据
                questionTotalCount = Convert.ToInt32(jsonObject["applyQACount"]);
                // Each count comes from its own reply key through Convert.ToInt32: applyQACount
                // for the total, verifyQACount for those under review and passQACount for those
                // passed.
                reviewringCount = Convert.ToInt32(jsonObject["verifyQACount"]);
                reviewPassCount = Convert.ToInt32(jsonObject["passQACount"]);

                // 显示数字
                textQuestionTotalCount.SetText(questionTotalCount.ToString());
                textReviewringCount.SetText(reviewringCount.ToString());
                textReviewPassCount.SetText(reviewPassCount.ToString());
            }
        });
    }

    /// <summary>
    /// Runs every frame, so the counts follow typing without input events; the figure after the
    /// slash is 92 for the question and 26 for the answer.
    /// </summary>
    void LateUpdate()
    {
        // 显示题干输入字数
        textQuestionPrompt.SetText("字数" + textQuestion.GetInputText().Length + "/" + 46 * 2);

        // 显示答案输入字数
        textAnswerPrompt.SetText("字数" + textAnswer.GetInputText().Length + "/" + 13 * 2);
    }
    #endregion





    #region 按钮方法

    /// <summary>
    /// 提交事件
    /// </summary>
    private void SubmitEvent()
    {
        // 检测输入框不能为空
        if (string.IsNullOrEmpty(textQuestion.GetInputText())
            || string.IsNullOrEmpty(textAnswer.GetInputText()))
        {
            // If either input is empty, nothing is sent and both inputs keep their text.
            SingletonManager<PromptBoxManager>.Instance.Open(PromptIdManager.SubmitProposeQuestionFailure);
        }
        else
        {
            // 提交提案数据
            sendData.Clear();
            sendData.Add("question", textQuestion.GetInputText());
            sendData.Add("answer", textAnswer.GetInputText());
            sendData.Add("playerId", PlayerInfoManager.GetSelfPlayerInfo().GetPlayerId());
            // Sent with no callback, so the success prompt below appears without waiting for any
            // server reply.
            Joker.Network.JokerNetwork.Send("logic.playerHandler.sendQA", sendData);

            // 提交成功后数据清空
            Clear();

            // 显示提案数量
            questionTotalCount++;
            // Example: 5 total and 2 under review become 6 and 3, while the passed count is shown
            // again unchanged.
            reviewringCount++;
            textQuestionTotalCount.SetText(questionTotalCount.ToString());
            textReviewringCount.SetText(reviewringCount.ToString());
            textReviewPassCount.SetText(reviewPassCount.ToString());

            // 弹出提案成功提示
            SingletonManager<PromptBoxManager>.Instance.Open(PromptIdManager.SubmitProposeQuestionSuccess);
        }
    }

    /// <summary>
    /// 清理提案内容
    /// </summary>
    private void Clear()
    {
        // 输入框为空时显示预设文字
        textQuestion.SetEmptyDisplayText(string.Empty);
        // Sets both the placeholder and the entered text of both inputs to empty; this runs on
        // enable and after each submission.
        textAnswer.SetEmptyDisplayText(string.Empty);

        // 输入框文字
        textQuestion.SetInputText(string.Empty);
        textAnswer.SetInputText(string.Empty);
    }

    /// <summary>
    /// 关闭界面事件
    /// </summary>
    private void CloseEvent()
    {
        LobbyManager.Instance.CloseProposeQuestion();
    }
    #endregion



}
