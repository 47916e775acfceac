/*
 * Reads question type entries from the "types" array of a Resources JSON object into a static list
 * on first use. GetQuestionTypes returns that cached list and GetQuestionType searches it. Each of
 * them reads the file only while the list is empty.
 */
using System.Collections.Generic;
using UnityEngine;
using Joker.JokerJson;

/// <summary>
/// 答题类型信息管理器.
/// </summary>
public class LocalData_QuestionTypeManager
{
    private static List<QuestionTypeBean> questionTypes = new List<QuestionTypeBean>();
	
	/// <summary>
	/// 读取答题类型信息.
	/// </summary>
	private static void ReadQuestionTypes()
	{
		if (null == questionTypes || questionTypes.Count == 0)
		{
			TextAsset ta = (TextAsset)Resources.Load("File/QuestionType");
			JsonObject jsonObject = (JsonObject)JokerJson.DeserializeObject(ta.text);
			
			questionTypes = new List<QuestionTypeBean>();
			
			var array = (JsonArray)jsonObject["types"];
				
			for (int i = 0; i < array.Count; i++)
			{
				JsonObject jsonObj = (JsonObject)array[i];
                QuestionTypeBean bean = new QuestionTypeBean();
				
				bean.typeId = (string)jsonObj["id"];
				bean.typeName = (string)jsonObj["name"];
                bean.typeBrief = (string)jsonObj["brief"];

                questionTypes.Add(bean);
			}
		}
	}

    /// <summary>
    /// 获取答题类型集合.
    /// </summary>
    /// <returns>答题类型集合.</returns>
    public static List<QuestionTypeBean> GetQuestionTypes()
    {
        ReadQuestionTypes();

        // The cached list itself is returned, so a caller that edits it changes what later calls
        // see.
        return questionTypes;
    }

    /// <summary>
    /// 获取某种答题类型的信息.
    /// </summary>
    /// <returns>答题类型信息.</returns>
    public static QuestionTypeBean GetQuestionType(string questionTypeId)
    {
        ReadQuestionTypes();

        QuestionTypeBean questionTypeBean = new QuestionTypeBean();

        // There is no break, so the last entry with a matching id wins. An unknown id returns a
        // new empty bean, never null.
        foreach (QuestionTypeBean bean in questionTypes)
        {
            if (bean.typeId.Equals(questionTypeId))
            {
                questionTypeBean = bean;
            }
        }

        return questionTypeBean;
    }
}
