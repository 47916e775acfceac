/*
 * Carries the data for one prompt and renders it in two kinds of box. PromptBoxProperty bundles
 * the text, optional item counts, box type, callbacks and position. The manager passes it to a
 * box's SetProperty, which stores the callbacks, lays out the content and positions the text node.
 * The article box shows up to five item slots in a centred row, and the ask box fits its text by
 * switching anchor and position against a maximum width. The confirm and cancel handlers run the
 * callbacks and then ask the manager to close the box, which frees the queue for the next prompt.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 提示框属性
/// </summary>
[System.Serializable]
public class PromptBoxProperty
{
    public string promptContext;
    public Dictionary<string, int> articleItems;
    /// <summary>
    /// This is also the prefab name, and the instance name the manager matches when it reuses a
    /// box.
    /// </summary>
    public string promptBoxType;
	/// <summary>
	/// Receives Confirm or Cancel. callbackByNoParameter runs afterwards for either choice, so it
	/// cannot tell them apart.
	/// </summary>
	public System.Action<ePromptBoxOperationType> callbackByHaveParameter;
	public System.Action callbackByNoParameter;
    public Vector3 promptBoxPosition = Vector3.zero;
    /// <summary>
    /// True makes the manager display this property at once instead of queueing it.
    /// </summary>
    public bool immediatelyDesplaySwitch;

    public PromptBoxProperty()
    { }

    public PromptBoxProperty(string promptContext, Dictionary<string, int> articleItems, string promptBoxType, System.Action<ePromptBoxOperationType> callbackByHaveParameter, System.Action callbackByNoParameter, Vector3 promptBoxPosition, bool immediatelyDesplaySwitch)
    {
        this.promptContext = promptContext;
        this.articleItems = articleItems;
        this.promptBoxType = promptBoxType;
        this.callbackByHaveParameter = callbackByHaveParameter;
        this.callbackByNoParameter = callbackByNoParameter;
        this.promptBoxPosition = promptBoxPosition;
        this.immediatelyDesplaySwitch = immediatelyDesplaySwitch;
    }
}

/// <summary>
/// A box that lists items with their counts. Its slots array is set in the inspector and reused
/// each time the box is shown.
/// </summary>
public class PromptBoxPropertyByArticle : MonoBehaviour
{
    //提示语上下文内容
    [SerializeField]
    private Transform promptContext;
    //物品
    [SerializeField]
    private PromptBoxPropertyByArticleItem[] articleItems;

    private System.Action<ePromptBoxOperationType> callbackByHaveParameter;

    private System.Action callbackByNoParameter;

    public void SetProperty(PromptBoxProperty promptBoxProperty)
    {
        callbackByHaveParameter = promptBoxProperty.callbackByHaveParameter;
        callbackByNoParameter = promptBoxProperty.callbackByNoParameter;
        int showArticleItemIndex = 0;
        // Null or empty items skip the layout, and the loop below then hides every slot.
        if (promptBoxProperty.articleItems != null && promptBoxProperty.articleItems.Count > 0)
        {
            // Slot positions are 150 units apart, centred on x = 0 at y = -20, so three items sit
            // at -150, 0 and 150. With more than five items, every point stays at (0,0).
            Vector2[] articleItemPoints = new Vector2[promptBoxProperty.articleItems.Count];
            if (articleItemPoints.Length == 1)
            {
                articleItemPoints[0] = new Vector2(0, -20);
            }
            else if (articleItemPoints.Length == 2)
            {
                articleItemPoints[0] = new Vector2(-75, -20);
                articleItemPoints[1] = new Vector2(75, -20);
            }
            else if (articleItemPoints.Length == 3)
            {
                articleItemPoints[0] = new Vector2(-150, -20);
                articleItemPoints[1] = new Vector2(0, -20);
                articleItemPoints[2] = new Vector2(150, -20);
            }
            else if (articleItemPoints.Length == 4)
            {
                articleItemPoints[0] = new Vector2(-225, -20);
                articleItemPoints[1] = new Vector2(-75, -20);
                articleItemPoints[2] = new Vector2(75, -20);
                articleItemPoints[3] = new Vector2(225, -20);
            }
            else if (articleItemPoints.Length == 5)
            {
                articleItemPoints[0] = new Vector2(-300, -20);
                articleItemPoints[1] = new Vector2(-150, -20);
                articleItemPoints[2] = new Vector2(0, -20);
                articleItemPoints[3] = new Vector2(150, -20);
                articleItemPoints[4] = new Vector2(300, -20);
            }

            // Slots are filled in the dictionary's enumeration order, and the item count must not
            // exceed the length of the slots array or the indexing throws. Icon names come from
            // LocalData_ArticleManager.
            foreach (string articleItemId in promptBoxProperty.articleItems.Keys)
            {
                articleItems[showArticleItemIndex].gameObject.SetActive(true);
                articleItems[showArticleItemIndex].Initial(articleItemId, LocalData_ArticleManager.GetArticle(articleItemId).articleImage, promptBoxProperty.articleItems[articleItemId]);
                articleItems[showArticleItemIndex].transform.localPosition = articleItemPoints[showArticleItemIndex];
                showArticleItemIndex++;
            }
        }

        // Hides slots left over from an earlier, larger display of this reused box.
        for (int i = showArticleItemIndex; i < articleItems.Length; i++)
        {
            articleItems[i].gameObject.SetActive(false);
        }

        // Takes the full position, z included, unlike the ask box, which keeps its own z.
        promptContext.localPosition = promptBoxProperty.promptBoxPosition;
    }

    private void ConfirmEvent()
    {
        // Both callbacks may be set. The typed one runs first, and the box closes only after both
        // have returned.
        if (callbackByHaveParameter != null)
        {
            callbackByHaveParameter(ePromptBoxOperationType.Confirm);
        }

        if (callbackByNoParameter != null)
        {
            callbackByNoParameter();
        }

        PromptBoxManager.Instance.ClosePromptBox(this.gameObject);
    }

    private void CancelEvent()
    {
        if (callbackByHaveParameter != null)
        {
            callbackByHaveParameter(ePromptBoxOperationType.Cancel);
        }

        if (callbackByNoParameter != null)
        {
            callbackByNoParameter();
        }

        PromptBoxManager.Instance.ClosePromptBox(this.gameObject);
    }
}

public class PromptBoxPropertyByArticleItem : MonoBehaviour {
    private string itemId;
     //文本上下文
    [SerializeField]
    private Transform promptContext;
    //道具图标
    [SerializeField]
    private tk2dBaseSprite itemIcon;
    //文本计数
    [SerializeField]
    private tk2dDynamicText textCount;

    //初始化
    public void Initial(string itemId, string iconName, int itemCount)
    {
        this.itemId = itemId;
        itemIcon.SetSprite(iconName);
        // A count of 3 is shown as "X3".
        textCount.SetText("X" + itemCount.ToString());
    }
}

public class PromptBoxPropertyByAsk : MonoBehaviour
{ 
   //提示语上下文内容
    [SerializeField]
    private Transform promptContext;
    //文本上下文
    [SerializeField]
    private tk2dDynamicText textContext;

    private System.Action<ePromptBoxOperationType> callbackByHaveParameter;

    private System.Action callbackByNoParameter;

    /// <summary>
    /// The text position captured the first time SetProperty runs, and restored whenever the text
    /// is wider than its maximum.
    /// </summary>
    private Vector3 initialContextPosition;
		
	private bool initialSwitch;

    //初始化操作（防止子物体在父物体之前运行）
    private void Initial()
    {
        if (initialSwitch == false)
        {
            initialSwitch = true;
            initialContextPosition = textContext.transform.localPosition;
        }
    }

    public void SetProperty(PromptBoxProperty promptBoxProperty)
    {
        Initial();
        textContext.SetText(promptBoxProperty.promptContext);
        callbackByHaveParameter = promptBoxProperty.callbackByHaveParameter;
        callbackByNoParameter = promptBoxProperty.callbackByNoParameter;
        //进行右移 适应提示框大小
        if (textContext.GetWidth() > textContext.MaxWidth)
        {
            // Text wider than MaxWidth goes back to its original position, centred on both axes.
            // Narrower text is centred horizontally at x = 0 and anchored to its top.
            textContext.transform.localPosition = initialContextPosition;
            textContext.TextAnchor = tk2dDynamicText.eTextAnchor.MiddleCenter;
        }
        else
        {
            textContext.transform.localPosition = new Vector3(0, initialContextPosition.y, textContext.transform.localPosition.z);
            textContext.TextAnchor = tk2dDynamicText.eTextAnchor.UpperCenter;
        }
        textContext.ForceUpdate();
        // Only x and y come from the property. The text node keeps its own z.
        promptContext.localPosition = new Vector3(promptBoxProperty.promptBoxPosition.x, promptBoxProperty.promptBoxPosition.y, promptContext.localPosition.z);
    }

	private void ConfirmEvent()
	{
		if (callbackByHaveParameter != null)
		{
			callbackByHaveParameter (ePromptBoxOperationType.Confirm);
		}

		if (callbackByNoParameter != null) 
		{
			callbackByNoParameter ();
		}

		PromptBoxManager.Instance.ClosePromptBox (this.gameObject);
	}

	/// <summary>
	/// Runs in the same order as confirm, with Cancel passed to the typed callback.
	/// </summary>
	private void CancelEvent()
	{
		if (callbackByHaveParameter != null)
		{
			callbackByHaveParameter (ePromptBoxOperationType.Cancel);
		}

		if (callbackByNoParameter != null) 
		{
			callbackByNoParameter ();
		}

		PromptBoxManager.Instance.ClosePromptBox (this.gameObject);
	}
}
