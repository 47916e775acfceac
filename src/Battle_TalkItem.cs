using UnityEngine;

// 对话按钮
public class Battle_TalkItem : MonoBehaviour {
	// 对话Id
	private string talkId;

	[SerializeField]
	private tk2dDynamicText textContext;

	/// <summary>
	/// intial
	/// </summary>
	/// <param name="talkId">Talk identifier.</param>
	/// <param name="talkContext">Talk context.</param>
	public void Initial(string talkId, string talkContext) {
		this.talkId = talkId;

		textContext.SetText (talkContext);
	}

	private void InvokeTalk() {
		// The true flag marks this as the local player's own phrase, which goes through the
		// cooldown and is sent to the server.
		Battle_TalkManager.Instance.InvokeTalk (talkId, true);
	}

}
