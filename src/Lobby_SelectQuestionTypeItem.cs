/*
 * Fills one question-type row with its name, level and experience progress, and alternates the
 * row's background look by index. Its challenge action is passed on to
 * Lobby_SelectQuestionTypeManager with the row's type id.
 */
using UnityEngine;
using Joker;

public class Lobby_SelectQuestionTypeItem : MonoBehaviour
{
    [SerializeField]
    private tk2dDynamicText textName;
    [SerializeField]
    private tk2dDynamicText textLevel;
    [SerializeField]
    private tk2dUIProgressBar levelProgress;
    [SerializeField]
    private tk2dBaseSprite itemBackground;

    private int itemIndex;
    /// <summary>
    /// Kept so that ChallengeEvent can send this row's typeId.
    /// </summary>
    private Lobby_SelectQuestionTypeBean questionTypeBean;

    public void Initial(int itemIndex, Lobby_SelectQuestionTypeBean questionTypeBean)
    {
        this.questionTypeBean = questionTypeBean;
        textName.SetText(questionTypeBean.typeName);
        textLevel.SetText("lv:" + questionTypeBean.typeCurrentLevel);
        // Progress is set only when both experience values are positive; e.g. 30 of 120 gives
        // 0.25. Otherwise the bar shows 0.
        if (questionTypeBean.typeCurrentExperience > 0 && questionTypeBean.typeMaxExperience > 0)
        {
            levelProgress.Value = questionTypeBean.typeCurrentExperience * 1.0f / (questionTypeBean.typeMaxExperience * 1.0f);
        }
        else
        {
            levelProgress.Value = 0.0f;
        }
        
        // Even rows get an opaque background. Odd rows get alpha 180/255 and a horizontally
        // mirrored background (x scale -1), so neighbouring rows look different.
        if (itemIndex % 2 == 0)
        {
            itemBackground.color = Color.white;
            itemBackground.transform.localScale = Vector2.one;
        }
        else
        {
            itemBackground.color = new Color(1, 1, 1, 180 / 255.0f);
            itemBackground.transform.localScale = new Vector2(-1, 1);
        }
    }

    private void ChallengeEvent()
    {
        Lobby_SelectQuestionTypeManager.Instance.ChallengeEvent(questionTypeBean.typeId);
    }
}
