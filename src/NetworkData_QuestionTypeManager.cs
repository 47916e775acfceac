/*
 * Caches the list of question types with each type's name, brief, level and experience, filled
 * from one server request. GetQuestionTypes requests only while the list is empty and otherwise
 * returns the cached list. GetQuestionType looks up one entry by id through it, so a first lookup
 * triggers the same request. The playerId is sent only when a request is made; once the list is
 * filled, it is returned for any player id.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using Joker.Network;
using Joker.JokerJson;

public class NetworkData_QuestionTypeManager
{
    /// <summary>
    /// 每种题目类型信息的集合
    /// </summary>
    private static List<QuestionTypeBean> questionTypes = new List<QuestionTypeBean>();

    /// <summary>
    /// 获取题目类型信息
    /// </summary>
    /// <param name="callBack">回调</param>
    public static void GetQuestionTypes(string playerId, Action<List<QuestionTypeBean>> callBack)
    {
        if (questionTypes.Count <= 0)
        {
            JsonObject jsonObject = new JsonObject();
            jsonObject.Add("playerId", playerId);
            JokerNetwork.Send("logic.playerHandler.getPlayerHuatiExpNew", jsonObject, (jsonObjectS) =>
            {
                DebugManager.Log(jsonObjectS.ToString());
                if (JokerNetwork.CheckDataLegitimacy(jsonObjectS))
                {
                    var jsonArray_HuaTis = JokerJsonAnalytical.GetJsonArray(jsonObjectS, "huatiExp");
                    // A valid reply without a huatiExp array leaves the list empty, so the next
                    // call requests again.
                    if (jsonArray_HuaTis != null)
                    {
                        // Each reply holds every type, so it replaces what an earlier reply cached.
                        questionTypes.Clear();
                        for (int i = 0; i < jsonArray_HuaTis.Count; i++)
                        {
                            var jsonObject_HuaTi = JokerJsonAnalytical.GetJsonObject(jsonArray_HuaTis, i);
                            // Elements that are not objects are skipped instead of failing the
                            // whole reply.
                            if (jsonObject_HuaTi != null)
                            {
                                QuestionTypeBean questionTypeBean = new QuestionTypeBean();
                                questionTypeBean.typeId = (string)jsonObject_HuaTi["questionTypeId"];
                                questionTypeBean.typeName = (string)jsonObject_HuaTi["questionTypeName"];
                                questionTypeBean.typeBrief = (string)jsonObject_HuaTi["questionTypeBrief"];
                                questionTypeBean.currentLevel = Convert.ToInt32(jsonObject_HuaTi["currentLevel"]);
                                // maxLevel is read from the reply's top level, so every type gets
                                // the same cap.
                                questionTypeBean.maxLevel = Convert.ToInt32(jsonObjectS["maxLevel"]);
                                questionTypeBean.currentExperience = Convert.ToInt32(jsonObject_HuaTi["currentExp"]);
                                questionTypeBean.maxExperience = Convert.ToInt32(jsonObject_HuaTi["maxExp"]);
                                questionTypes.Add(questionTypeBean);
                            }
                        }
                    }
                    callBack(questionTypes);
                }
                else
                {
                    // The callback still runs on a failed reply, with the empty list. callBack is
                    // invoked without a null check on every path, so callers must pass one.
                    callBack(questionTypes);
                }
            });
        }
        else
        {
            callBack(questionTypes);
        }
    }
    /// <summary>
    /// 通过话题Id获取题目类型信息 
    /// </summary>
    /// <param name="questionTypeId">话题Id</param>
    /// <param name="callBack">回调</param>
    public static void GetQuestionType(string playerId, string questionTypeId, Action<QuestionTypeBean> callBack)
    {
        // Example: with types t1 and t2 cached, asking for t2 returns t2's bean; an unknown id
        // returns null, which callers must check.
        QuestionTypeBean tBean = null;
        GetQuestionTypes(playerId, questionTypes =>
        {
            // The loop does not stop at a match, so if ids repeat, the last match is returned.
            foreach (var questionTypeBean in questionTypes)
            {
                if (questionTypeBean.typeId.Equals(questionTypeId))
                {
                    tBean = questionTypeBean;
                }
            }
            callBack(tBean);
        });
    }
}
