/*
 * Moves a cursor along a tk2d UI progress bar every frame, in the editor too. Values outside 0..1
 * leave the cursor in place, or hide it when destroySwitch is set; it shows again once the value
 * returns to range.
 */
using UnityEngine;

/// <summary>
/// tk2dUIProgressBar-cursor.
/// </summary>
[AddComponentMenu("2D Toolkit/UI/tk2dUIProgressBarCursor")]
[ExecuteInEditMode]
public class tk2dUIProgressBarCursor : MonoBehaviour {
    public tk2dUIProgressBar uiProgressBar;
    public Transform progressCursor;
    public bool destroySwitch=false;

	public Vector2 barSize;
	public Vector2 initialPosition;

	void Start () {
	}

	void Update () {
		if (uiProgressBar != null && progressCursor != null) {
			SetCursorPosition (uiProgressBar.Value);
		}
	}

	void SetCursorPosition(float value) {
		if (value >= 0 && value <= 1) {
			// Only x moves: with initialPosition.x 10, barSize.x 200 and value 0.25, x becomes 60.
			progressCursor.localPosition = new Vector2 (initialPosition.x + barSize.x * value, progressCursor.localPosition.y);
			if (!progressCursor.gameObject.activeSelf) {
				progressCursor.gameObject.SetActive (true);
			}
		} else {
			if (destroySwitch) {
				progressCursor.gameObject.SetActive (false);
			}
		}
	}
}
