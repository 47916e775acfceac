/*
 * A chat bubble: Open sets the text and plays the Open animation, and AnimationByOpenFinish then
 * plays Close.
 */
using UnityEngine;

public class Battle_TalkProperty : MonoBehaviour {
	
	[SerializeField]
	private Animation talkAnimation;

	[SerializeField]
	private tk2dDynamicText textContext;

	/// <summary>
	/// 打开 显示文本 对话
	/// </summary>
	/// <param name="talkContext">Talk context.</param>
	public void Open(string talkContext) {
		textContext.SetText (talkContext);

		talkAnimation.Play ("Open");
	}

	private void AnimationByOpenFinish() {
		talkAnimation.Play ("Close");
	}
	
}
