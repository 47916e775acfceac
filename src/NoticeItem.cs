using UnityEngine;

public class NoticeItem : MonoBehaviour {

	[SerializeField]
	private tk2dDynamicText textContext;

	public void Initial (string noticeContext) {
		textContext.SetText(noticeContext);
	}

	/// <summary>
	/// Reported height is the text's height plus 100 units of fixed padding; for example, 250
	/// becomes 350.
	/// </summary>
	public float GetHeight () {
		return textContext.GetHeight () + 100;
	}

}
