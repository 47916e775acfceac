/*
 * Shows prompt boxes by ID. Every public Open overload funnels into one private Open, which looks
 * up a prompt template loaded from a JSON resource, fills its '#' placeholders and packs the
 * result into a PromptBoxProperty. Unless that property asks for immediate display, it is appended
 * to a queue, and Update shows the head of the queue only while no queued box is open. Displaying
 * reuses an inactive box instance whose name matches the prompt type, or loads and parents a new
 * one from Resources, then hands it the property through SendMessage("SetProperty"). A box calls
 * ClosePromptBox when it is dismissed, which deactivates it and lets Update show the next message.
 */
using System.Collections.Generic;
using Joker.JokerJson;
using UnityEngine;

/// <summary>
/// 提示框管理类
/// </summary>
public class PromptBoxManager : SingletonManager<PromptBoxManager>
{
	/// <summary>
	/// This cache is static, so it is shared by all instances and filled once, lazily, by
	/// InitialDatas on the first lookup. Keys are prompt IDs from the file, so a duplicate ID makes
	/// Dictionary.Add throw while loading.
	/// </summary>
	private static Dictionary<string, PromptBean> promptBeans = new Dictionary<string, PromptBean> ();

	/// <summary>
	/// True while a box taken from the queue is on screen. Update sets it before displaying, and
	/// ClosePromptBox or a failed display clears it, so queued prompts appear one at a time.
	/// </summary>
	private bool desplaySwitch;

    /// <summary>
    /// 消息队列
    /// </summary>
	private LinkedList<PromptBoxProperty> messageQueue = new LinkedList<PromptBoxProperty> ();

    /// <summary>
    /// 提示框
    /// </summary>
	private List<Transform> promptBoxs = new List<Transform> ();

	//预制体路径
	private string promptBoxPrefabPath = "Prefab/Public/PromptBox/";

	//提示文件路径
	private string promptBoxFilePath = "File/Prompt";

	//填充上下文代替符号
	private char fillContextDelegateSymbol = '#';

	//提示框默认颜色
	private Color promptBoxDefaultColor = Color.white;

    /// <summary>
    /// 坐标值分隔符
    /// </summary>
	private char positionSeparator = ',';

    /// <summary>
	/// 打开提示框
	/// </summary>
	/// <param name="promptId">提示框id</param>
	public void Open(string promptId)
    {
        // Each public overload fills the arguments it lacks with null and forwards them to the
        // private five-argument Open, which builds the property.
        Open(promptId, null, null, null, null);
	}

	/// <summary>
	/// 打开提示框
	/// </summary>
	/// <param name="promptId">提示框id</param>
	/// <param name="fillContext">需要填充的内容</param>
	public void Open(string promptId, string fillContext)
    {
        Open(promptId, fillContext, null, null, null);
	}
		
	/// <summary>
	/// 打开提示框
	/// </summary>
	/// <param name="promptId">提示框id</param>
	/// <param name="articleItems">物品</param>
	public void Open(string promptId, Dictionary<string, int> articleItems)
    {
        Open(promptId, null, articleItems, null, null);
	}

	/// <summary>
	/// 打开提示框
	/// </summary>
	/// <param name="promptId">提示框id</param>
	/// <param name="promptCallback">无需要回调函数的确认操作</param>
	public void Open(string promptId, System.Action promptCallback)
    {
        Open(promptId, null, null, promptCallback, null);
	}

	/// <summary>
	/// 打开提示框
	/// </summary>
	/// <param name="promptId">提示框id</param>
	/// <param name="promptCallback">回调函数</param>
	public void Open(string promptId, System.Action<ePromptBoxOperationType> promptCallback)
    {
        Open(promptId, null, null, null, promptCallback);
	}

	/// <summary>
	/// 打开提示框
	/// </summary>
	/// <param name="promptId">提示框id</param>
	/// <param name="fillContext">需要填充的内容</param>
	/// <param name="promptCallback">无需要回调函数的确认操作</param>
	public void Open(string promptId, string fillContext, System.Action promptCallback)
    {
        Open(promptId, fillContext, null, promptCallback, null);
	}

	/// <summary>
	/// 打开提示框
	/// </summary>
	/// <param name="promptId">提示框id</param>
	/// <param name="fillContext">需要填充的内容</param>
	/// <param name="promptCallback">回调函数</param>
	public void Open(string promptId, string fillContext, System.Action<ePromptBoxOperationType> promptCallback)
    {
        Open(promptId, fillContext, null, null, promptCallback);
	}

	/// <summary>
	/// 打开提示框
	/// </summary>
	/// <param name="promptId">提示框id</param>
	/// <param name="articleItems">物品</param>
	/// <param name="promptCallback">无需要回调函数的确认操作</param>
	public void Open(string promptId, Dictionary<string,int> articleItems, System.Action promptCallback)
    {
        Open(promptId, null, articleItems, promptCallback, null);
	}

	/// <summary>
	/// 打开提示框
	/// </summary>
	/// <param name="promptId">提示框id</param>
	/// <param name="articleItems">物品</param>
	/// <param name="promptCallback">回调函数</param>
	public void Open(string promptId, Dictionary<string,int> articleItems, System.Action<ePromptBoxOperationType> promptCallback)
    {
        Open(promptId, null, articleItems, null, promptCallback);
	}

	/// <summary>
	/// 打开提示框
	/// </summary>
	/// <param name="promptId">提示框id</param>
	/// <param name="fillContext">需要填充的内容</param>
	/// <param name="articleItems">物品</param>
	/// <param name="promptCallback">无需要回调函数的确认操作</param>
	public void Open(string promptId, string fillContext, Dictionary<string,int> articleItems, System.Action promptCallback)
    {
        Open(promptId, fillContext, articleItems, promptCallback, null);
	}

	/// <summary>
	/// 打开提示框
	/// </summary>
	/// <param name="promptId">提示框id</param>
	/// <param name="fillContext">需要填充的内容</param>
	/// <param name="articleItems">物品</param>
	/// <param name="promptCallback">回调函数</param>
	public void Open(string promptId, string fillContext, Dictionary<string,int> articleItems, System.Action<ePromptBoxOperationType> promptCallback)
    {
        Open(promptId, fillContext, articleItems, null, promptCallback);
	}

    /// <summary>
    /// 打开提示框
    /// </summary>
    /// <param name="promptId">提示框Id</param>
    /// <param name="fillContext">需要填充的内容</param>
    /// <param name="articleItems">物品</param>
    /// <param name="callbackByNoParameter">无需要回调函数的操作回调</param>
    /// <param name="callbackByHaveParameter">需要回调函数的操作回调</param>
    private void Open(string promptId, string fillContext, Dictionary<string, int> articleItems, System.Action callbackByNoParameter, System.Action<ePromptBoxOperationType> callbackByHaveParameter)
    {
        // An ID missing from the loaded data yields null here, and the lines below read its fields
        // directly, so callers must pass IDs that exist in the prompt file.
        PromptBean promptBean = GetPromptBean(promptId, fillContext);
        // immediatelyDesplaySwitch keeps its default of false here, so prompts opened by ID are
        // always queued rather than shown at once.
        PromptBoxProperty promptBoxProperty = new PromptBoxProperty();
        promptBoxProperty.promptContext = promptBean.promptContext;
        promptBoxProperty.articleItems = articleItems;
        promptBoxProperty.promptBoxType = promptBean.promptType;
        promptBoxProperty.callbackByNoParameter = callbackByNoParameter;
        promptBoxProperty.callbackByHaveParameter = callbackByHaveParameter;
        promptBoxProperty.promptBoxPosition = promptBean.promptPosition;
        Open(promptBoxProperty);
    }

    /// <summary>
    /// 打开提示框
    /// </summary>
    /// <param name="promptBoxProperty">提示框属性</param>
    public void Open(PromptBoxProperty promptBoxProperty)
    {
        // True skips both the queue and desplaySwitch, so the box is shown at once, even while a
        // queued box is open. False waits for Update.
        if (promptBoxProperty.immediatelyDesplaySwitch)
        {
            DesplayPromptBox(promptBoxProperty);
        }
        else
        {
            messageQueue.AddLast(promptBoxProperty);
        }
	}

    /// <summary>
    /// 获取提示框
    /// </summary>
    /// <param name="promptBoxType">提示框类型</param>
    /// <returns>提示框Transform</returns>
    private Transform GetPromptBox(string promptBoxType)
    {
        foreach (Transform promptBox in promptBoxs)
        {
            // Only inactive instances are reused. The name check works because CreatePromptBox
            // names each instance after its type, so a type only matches boxes built from the
            // prefab of the same name.
            if (promptBox.gameObject.activeSelf == false && promptBox.name.Equals(promptBoxType))
            {
                promptBox.gameObject.SetActive(true);
                return promptBox;
            }
        }

        Transform createPromptBox = CreatePromptBox(promptBoxType);//如果没有找到特定类型的提示框，则进行创建
        // Null means the prefab failed to load. It is not pooled, and DesplayPromptBox logs the
        // failure.
        if (createPromptBox != null)
        {
            promptBoxs.Add(createPromptBox);
            createPromptBox.gameObject.SetActive(true);
        }
        return createPromptBox;
	}

    /// <summary>
    /// 创建提示框
    /// </summary>
    /// <param name="promptBoxType">提示框类型</param>
    /// <returns>提示框Transform</returns>
    private Transform CreatePromptBox(string promptBoxType)
    {
        // The type string is also the prefab name, so type T loads "Prefab/Public/PromptBox/T".
        Transform promptBoxPrefab = Resources.Load(promptBoxPrefabPath + promptBoxType.ToString(), typeof(Transform)) as Transform;
        Transform promptBox = null;
        if (promptBoxPrefab != null)
        {
            promptBox = Instantiate(promptBoxPrefab, Vector3.zero, Quaternion.identity) as Transform;
            promptBox.name = promptBoxType;
            // SetParent keeps the world transform by default, so scale and local position are
            // reset afterwards to place the box at the manager's origin at unit size.
            promptBox.SetParent(this.transform);
            promptBox.localScale = Vector3.one;
            promptBox.localPosition = Vector3.zero;
        }
        else
        {
            Debug.LogError("当前预制体不存在：" + promptBoxPrefabPath + promptBoxType.ToString());
        }

        return promptBox;
	}

    /// <summary>
    /// 关闭提示框
    /// </summary>
    /// <param name="promptBox">需要关闭的提示框</param>
    public void ClosePromptBox(GameObject promptBox)
    {
        // Clearing the flag here lets Update take the next queued message on a following frame.
        promptBox.SetActive(false);
        desplaySwitch = false;
    }

    //更新
    void Update()
    {
        // This is polled every frame. At most one message is dequeued per frame, and none while a
        // queued box is open.
        if (desplaySwitch == false)//当前没有提示框正在显示
        {
            if (messageQueue.Count > 0)//队列中存在消息
            {
                // The flag is set before displaying so the queue stays blocked while this box is
                // open. DesplayPromptBox clears it again if no box can be found.
                desplaySwitch = true;
                PromptBoxProperty promptBoxProperty = messageQueue.First.Value;
                messageQueue.RemoveFirst();
                DesplayPromptBox(promptBoxProperty);
            }
        }
    }

    /// <summary>
    /// 显示提示框
    /// </summary>
    /// <param name="promptBoxProperty">提示框显示所需参数属性</param>
    private void DesplayPromptBox(PromptBoxProperty promptBoxProperty)
    {
        Transform promptBox = GetPromptBox(promptBoxProperty.promptBoxType);
        if (promptBox != null)
        {
            // SendMessage calls SetProperty on every component of the box's GameObject that
            // defines it, such as the ask or article box scripts.
            promptBox.SendMessage("SetProperty", promptBoxProperty);
        }
        else
        {
            // No box will close, so the next queued prompt may show.
            desplaySwitch = false;
            Debug.LogError("找不到提示框：" + promptBoxProperty.promptBoxType.ToString());
        }
    }

    #region 提示框数据
    //初始化数据
    private void InitialDatas()
    {
        // Loading happens only while the static cache is empty, so the prompt file is parsed once
        // per run and later lookups reuse the result.
        if (promptBeans == null || promptBeans.Count <= 0)
        {
            TextAsset promptTextAsset = (TextAsset)Resources.Load(promptBoxFilePath);
            JsonObject jsonObject = (JsonObject)JokerJson.DeserializeObject(promptTextAsset.text);
            // A file without a top-level "prompts" array leaves the cache empty, so the next
            // lookup parses the file again.
            if (jsonObject.ContainsKey("prompts"))
            {
                JsonArray promptsArray = (JsonArray)jsonObject["prompts"];
                for (int i = 0; i < promptsArray.Count; i++)
                {
                    JsonObject itemData = (JsonObject)promptsArray[i];
                    PromptBean promptBean = new PromptBean();
                    promptBean.promptId = (string)itemData["id"];
                    promptBean.promptContext = (string)itemData["context"];
                    promptBean.promptType = (string)itemData["type"];
                    promptBean.promptPosition = AnalysisPosition((string)itemData["position"]);
                    promptBeans.Add(promptBean.promptId, promptBean);
                }
            }
        }
    }

    //解析坐标位置
    private Vector3 AnalysisPosition(string promptPosition)
    {
        // Characters collect in temp, and a value is stored only when a separator is reached,
        // filling x, then y, then z. For example, "10,-20,0," gives (10,-20,0), text after the
        // last separator is ignored, and axes that are never reached stay 0.
        char[] posCharArray = promptPosition.ToCharArray();
        Vector3 pos = Vector3.zero;
        string temp = string.Empty;
        ePromptBoxPositionType positionIndex = ePromptBoxPositionType.X;
        for (int i = 0; i < posCharArray.Length; i++)
        {
            if (posCharArray[i].Equals(positionSeparator))
            {
                if (positionIndex == ePromptBoxPositionType.X)
                {
                    pos.x = float.Parse(temp);
                    temp = string.Empty;
                    positionIndex = ePromptBoxPositionType.Y;
                }
                else if (positionIndex == ePromptBoxPositionType.Y)
                {
                    pos.y = float.Parse(temp);
                    temp = string.Empty;
                    positionIndex = ePromptBoxPositionType.Z;
                }
                else if (positionIndex == ePromptBoxPositionType.Z)
                {
                    // Any further separators keep overwriting z with the latest value, because
                    // positionIndex stays at Z.
                    pos.z = float.Parse(temp);
                    temp = string.Empty;
                }
            }
            else
            {
                temp += posCharArray[i];
            }
        }
        return pos;
    }
    #endregion

    #region 提示框程序内部方法
    //获取提示框内容
    private PromptBean GetPromptBean(string promptId)
    {
        // Empty fill text means the template is returned as stored, without replacing any
        // placeholders.
        return GetPromptBean(promptId, string.Empty);
    }

    //获取提示框内容
    private PromptBean GetPromptBean(string promptId, string fillContext)
    {
        // This makes sure the static cache is loaded before any lookup, so callers need no
        // separate initialisation step.
        InitialDatas();
        List<string> fillContextCollection = AnalysisFillContext(fillContext);
        
        PromptBean promptBean = null;
        int index = 0;
        if (promptBeans.TryGetValue(promptId, out promptBean))
        {
            if (!string.IsNullOrEmpty(fillContext))
            {
                //对提示内容进行填充
                char[] charArray = promptBean.promptContext.ToCharArray();
                // Each '#' in the template takes the next fill value in order. With the template
                // "# got # coins" and the fill "Tom#5", the values are [Tom, 5, Tom#5] and the
                // result is "Tom got 5 coins". More placeholders than values makes the list index
                // throw.
                string promptContext = string.Empty;
                for (int i = 0; i < charArray.Length; i++)
                {
                    if (charArray[i].Equals(fillContextDelegateSymbol))
                    {
                        promptContext += fillContextCollection[index];
                        index++;
                    }
                    else
                    {
                        promptContext += charArray[i];
                    }
                }
                // A new bean is returned so the cached template keeps its '#' markers for later
                // calls.
                PromptBean filledPromptBean = new PromptBean();
                filledPromptBean.promptId = promptBean.promptId;
                filledPromptBean.promptContext = promptContext;
                filledPromptBean.promptType = promptBean.promptType;
                filledPromptBean.promptPosition = promptBean.promptPosition;
                return filledPromptBean;
            }
            return promptBean;
        }
        else
        {
            return null;
        }
    }

    /// <summary>
    /// 解析填充内容
    /// </summary>
    /// <param name="fillContext">以代替符号分隔的填充内容</param>
    /// <returns>填充内容集合</returns>
    private List<string> AnalysisFillContext(string fillContext)
    {
        // Splits the text on '#': each separator closes the current piece, a trailing non-empty
        // piece is added, and the whole input is appended last. For example, "a#b" gives [a, b,
        // a#b], "a#" gives [a, a#], "#b" gives ["", b, #b], and empty text gives an empty string
        // followed by the input itself.
        List<string> fillContextCollection = new List<string>();
        if (!string.IsNullOrEmpty(fillContext))
        {
            //解析填充内容
            char[] charArray = fillContext.ToCharArray();
            string temp = string.Empty;
            for (int i = 0; i < charArray.Length; i++)
            {
                if (charArray[i].Equals(fillContextDelegateSymbol))
                {
                    fillContextCollection.Add(temp);
                    temp = string.Empty;
                }
                else
                {
                    temp += charArray[i];
                }
            }
            if (!string.IsNullOrEmpty(temp))
            {
                fillContextCollection.Add(temp);
            }
        }
        else
        {
            fillContextCollection.Add(string.Empty);
        }

        fillContextCollection.Add(fillContext);
        return fillContextCollection;
    }
    #endregion
}
