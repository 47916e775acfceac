/*
 * Turns per-question-type experience files into lists of level and experience pairs.
 * ReadQuestionTypeExperience loads "File/QuestionTypeExperience/" plus the id once per id and
 * caches the parsed object in a dictionary. GetQuestionTypeExperience builds a new list from that
 * object's "info" array on every call.
 */
using System.Collections.Generic;
using UnityEngine;
using Joker.JokerJson;

/// <summary>
/// 答题类型经验信息管理器.
/// </summary>
public class LocalData_QuestionTypeExperienceManager
{
    private static Dictionary<string, JsonObject> questionTypeExperiences = new Dictionary<string, JsonObject>();

    /// <summary>
    /// 获取答题类型经验信息.
    /// </summary>
    /// <param name="questionTypeId">答题类型ID.</param>
    /// <returns>答题类型经验数值信息.</returns>
    public static List<ExperienceBean> GetQuestionTypeExperience(string questionTypeId)
    {
        JsonObject jsonObject = ReadQuestionTypeExperience(questionTypeId);
        // Both the list and its beans are new on each call, so callers can change them without
        // touching the cached JSON.
        List<ExperienceBean> _experienceBeans = new List<ExperienceBean>();

        var array = (JsonArray)jsonObject["info"];

        for (int i = 0; i < array.Count; i++)
        {
            JsonObject jsonObj = (JsonObject)array[i];
            ExperienceBean bean = new ExperienceBean();

            bean.level = System.Convert.ToInt32(jsonObj["level"]);
            bean.experienceValue = System.Convert.ToInt32(jsonObj["experience"]);

            _experienceBeans.Add(bean);
        }

        return _experienceBeans;
    }

    /// <summary>
    /// 读取答题类型经验文件.
    /// </summary>
    private static JsonObject ReadQuestionTypeExperience(string questionTypeId)
    {
        JsonObject jsonObject = null;

        if (questionTypeExperiences.TryGetValue(questionTypeId, out jsonObject))
        {
            return jsonObject;
        }

        TextAsset ta = (TextAsset)Resources.Load("File/QuestionTypeExperience/" + questionTypeId);
        jsonObject = (JsonObject)JokerJson.DeserializeObject(ta.text);

        // Add cannot meet a duplicate key here, because the lookup above has already returned for
        // any id that is cached.
        questionTypeExperiences.Add(questionTypeId, jsonObject);

        return jsonObject;
    }
}
