/*
 * A single card in the question-type carousel. Initial copies one bean's id, name, brief and level
 * into the card and hides the level row when the level is negative. The selector manager then
 * calls SetLayer and SetAlpha on it every frame to raise and fade it by its distance from the
 * centre, and reads the id back through GetQuestionTypeId.
 */
using UnityEngine;

/// <summary>
/// 挑战界面-选择题目类型-条目
/// </summary>
[ExecuteInEditMode]
public class Lobby_ChallengeSelectQuestionTypeItem : MonoBehaviour 
{
    /// <summary>
    /// 类型id
    /// </summary>
    private string typeId;

    /// <summary>
    /// 类型名称
    /// </summary>
    [SerializeField]
    private tk2dDynamicText textName;

    /// <summary>
    /// 类型简介
    /// </summary>
    [SerializeField]
    private tk2dDynamicText textBrief;

    /// <summary>
    /// 等级对象
    /// </summary>
    [SerializeField]
    private GameObject[] itemObjects;

    /// <summary>
    /// 等级-父节点
    /// </summary>
    [SerializeField]
    private GameObject levelParent;

    /// <summary>
    /// 等级
    /// </summary>
    [SerializeField]
    private tk2dDynamicText textQuestionTypeLevel;

    /// <summary>
    /// 等级进度条
    /// </summary>
    [SerializeField]
    private tk2dUIProgressBar questionTypeLevelProgress;

    //Item对象层级开始位置
    [SerializeField]
    private int beginLayer;

    //经过计算后的层级位置
    private int currentBeginLayer = -1;
    
	//初始化
	public void Initial (Lobby_ChallengeSelectQuestionTypeBean questionTypeBean) 
	{
        // Kept so GetQuestionTypeId reports the type this card currently shows, even after the
        // manager's pool reuses the card for another index.
        typeId = questionTypeBean.typeId;
        textName.SetText(questionTypeBean.typeName);
        textBrief.SetText(questionTypeBean.typeBrief);

        // A negative level hides the whole level block; the carousel's placeholder cards get -1
        // when no real type has a level.
        if (questionTypeBean.typeCurrentLevel >= 0)
        {
            levelParent.SetActive(true);
            textQuestionTypeLevel.SetText(questionTypeBean.typeCurrentLevel.ToString() + "级");
            // Progress is current over max experience, e.g. 30 of 120 gives 0.25; if either is
            // zero or negative the bar is set to 0, so no division by zero occurs.
            if (questionTypeBean.typeCurrentExperience > 0 && questionTypeBean.typeMaxExperience > 0)
            {
                questionTypeLevelProgress.Value = (questionTypeBean.typeCurrentExperience * 1f) / (questionTypeBean.typeMaxExperience * 1f);        
            }
            else
            {
                questionTypeLevelProgress.Value = 0f;
            }
        }
        else
        {
            levelParent.SetActive(false);
        }
	}

    /// <summary>
    /// 设置层级
    /// </summary>
    public void SetLayer(int beginLayer)
    {
        this.beginLayer = beginLayer;

        // The manager calls this every frame, so the sorting work is skipped unless the base layer
        // changed; currentBeginLayer starts at -1, so the first call with a non-negative layer
        // always applies.
        if (currentBeginLayer != beginLayer)
        {
            int _layer = 0;
            tk2dBaseSprite _item_base;
            tk2dDynamicText _item_text;

            for (int i = 0; i < itemObjects.Length; i++)
            {
                // Child i gets base + i, so with base 40 the entries of itemObjects sort at 40,
                // 41, 42 and so on, later entries above earlier ones.
                _layer = beginLayer + i;
                _item_base = itemObjects[i].GetComponent<tk2dBaseSprite>();
                _item_text = itemObjects[i].GetComponent<tk2dDynamicText>();

                if (_item_base != null)
                {
                    _item_base.SortingOrder = _layer;
                }

                if (_item_text != null)
                {
                    _item_text.SetLayer(_layer);
                }
            }

            currentBeginLayer = beginLayer;
        }
    }

    /// <summary>
    /// 设置alpha
    /// </summary>
    public void SetAlpha(float alphaValue)
    {
        tk2dBaseSprite _item_base;
        tk2dDynamicTextIntegrationAnimationByAlpha _item_text;

        for (int i = 0; i < itemObjects.Length; i++)
        {
            _item_base = itemObjects[i].GetComponent<tk2dBaseSprite>();
            _item_text = itemObjects[i].GetComponent<tk2dDynamicTextIntegrationAnimationByAlpha>();

            if (_item_base != null)
            {
                // Sprites take alpha from 0 to 1, so the 0 to 255 value is divided by 255 (204
                // becomes 0.8); text components receive the raw value.
                _item_base.color = new Color(_item_base.color.r, _item_base.color.g, _item_base.color.b ,alphaValue / 255f);
            }

            if (_item_text != null)
            {
                _item_text.alphaValue = alphaValue;
            }
        }
    }

    /// <summary>
    /// 获取类型-ID
    /// </summary>
    public string GetQuestionTypeId()
    {
        return typeId;
    }
}
