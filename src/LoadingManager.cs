/*
 * Persistent loading overlay. Start publishes the instance, hides the panel and keeps it across
 * scene loads. The Open overloads show it with optional prompt text and a mask that is either dim
 * or nearly transparent.
 */
using UnityEngine;

public class LoadingManager : MonoBehaviour {

    public static LoadingManager Instance;

	[SerializeField]
    private GameObject loadingContext;
	
	[SerializeField]
	private tk2dDynamicText textContext;

    [SerializeField]
    private tk2dBaseSprite loadingMask;
	
	private void Start () {
        Instance = this;
        Close();
        DontDestroyOnLoad (gameObject);
	}

    public void Open() {
        Open(string.Empty, true);
    }

    public void Open(bool maskSwitch) {
        Open(string.Empty, maskSwitch);
    }

    public void Open(string promptContext, bool maskSwitch) {
        loadingContext.SetActive(true);
		textContext.SetText (promptContext);
        // Only the alpha changes, 0.6 with the mask on and 0.05 with it off; the sprite's RGB is
        // kept.
        if (maskSwitch) {
            loadingMask.color = new Color(loadingMask.color.r, loadingMask.color.g, loadingMask.color.b, 0.6f);
        }
        else {
            loadingMask.color = new Color(loadingMask.color.r, loadingMask.color.g, loadingMask.color.b, 0.05f);
        }
    }

	public void Close () {
        loadingContext.SetActive(false);
	}

}
