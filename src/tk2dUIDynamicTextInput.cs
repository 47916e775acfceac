/*
 * Stores the entered text and shows it on the assigned tk2dDynamicText, falling back to the
 * empty-display text while nothing is entered; setting that fallback redraws the current text.
 */
using UnityEngine;

/// <summary>
/// 输入框：输入的文字显示在旁边的tk2dDynamicText上
/// </summary>
public class tk2dUIDynamicTextInput : MonoBehaviour {

	[SerializeField]
	private tk2dDynamicText inputText;

	private string text = string.Empty;

	private string emptyDisplayText = string.Empty;

	/// <summary>
	/// 获取输入的文字
	/// </summary>
	public string GetInputText () {
		return text;
	}

	/// <summary>
	/// 设置输入的文字
	/// </summary>
	public void SetInputText (string text) {
		this.text = text ?? string.Empty;
		inputText.SetText (this.text.Length > 0 ? this.text : emptyDisplayText);
	}

	/// <summary>
	/// 设置输入为空时显示的文字
	/// </summary>
	public void SetEmptyDisplayText (string emptyDisplayText) {
		this.emptyDisplayText = emptyDisplayText ?? string.Empty;
		// Redraws so a new fallback shows at once if the text is empty.
		SetInputText (text);
	}
}
