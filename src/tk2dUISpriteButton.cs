using UnityEngine;

/// <summary>
/// 按下和抬起时替换图片的按钮，添加一个开关，用来选择抬起时响应OnRelease还是OnUp，默认为false
/// </summary>
[AddComponentMenu("2D Toolkit/UI/tk2dUISpriteButton")]
public class tk2dUISpriteButton : tk2dUIBaseItemControl
{
	/// Sprite to show when button is in the up state
	public string upSpriteName;

	/// Sprite to show when button is in the down state
	public string downSpriteName;
	
	/// <summary>
	/// isDown starts false, so the up sprite is shown at start.
	/// </summary>
	void Start()
	{
		SetState();
	}
	
	/// <summary>
	/// OnDown sets the down state, OnUp or OnRelease sets the up state
	/// </summary>
	void OnEnable()
	{
        if (uiItem)
		{
			uiItem.OnDown += ButtonDown;

            // OnDisable must remove the handler from the same event it was added to here, so
            // change the flag only while the component is disabled.
            if (useOnReleaseInsteadOfOnUp) { uiItem.OnRelease += ButtonUp; }
            else { uiItem.OnUp += ButtonUp; }

		}
	}
	
	void OnDisable()
	{
        if (uiItem)
		{
			uiItem.OnDown -= ButtonDown;

            if (useOnReleaseInsteadOfOnUp) { uiItem.OnRelease -= ButtonUp; }
            else { uiItem.OnUp -= ButtonUp; }
		}
	}

    [SerializeField]
    /// <summary>
    /// 如果想用OnRelease代替OnUp, 则设为true
    /// </summary>
    private bool useOnReleaseInsteadOfOnUp = false;
    public bool UseOnReleaseInsteadOfOnUp { get { return useOnReleaseInsteadOfOnUp; } }

    /// <summary>
    /// Sets the state with isDown being false
    /// </summary>
    private void ButtonUp()
	{
		isDown = false;
		SetState();
	}
	
	/// <summary>
	/// Sets the state with isDown being true
	/// </summary>
	private void ButtonDown()
	{
		isDown = true;
		SetState();
	}
	
    private bool isDown = false;
    /// <summary>
    /// Needs a tk2dSprite on this object; ForceBuild rebuilds its mesh at once rather than waiting.
    /// </summary>
    private void SetState()
	{
        if (isDown) {
            GetComponent<tk2dSprite>().SetSprite(downSpriteName);            
        }
        else {
            GetComponent<tk2dSprite>().SetSprite(upSpriteName);  
        }
        GetComponent<tk2dSprite>().ForceBuild();
	}

    //编辑器可设
    public void InternalSetUseOnReleaseInsteadOfOnUp(bool state){
        useOnReleaseInsteadOfOnUp = state;
    }



}
