/*
 * Persistent shell for shared UI. Start publishes the instance, keeps the object across scenes,
 * sets a 30 fps target and keeps running in the background. It loads the course UI under itself
 * when the local course switch is on. Notices open through one lazily created NoticeManager that
 * is reused and only hidden on close.
 */
using UnityEngine;

public class PublicManager : MonoBehaviour {

	public static PublicManager Instance;

	private bool noticeSwitch;

	private GameObject uiCourse;

	private GameObject uiNotice;

	public bool GetNoticeSwitch () {
		return this.noticeSwitch;
	}

	/// <summary>
	/// noticeSwitch is only stored and read here; nothing in this class acts on it.
	/// </summary>
	public void SetNoticeSwitch (bool noticeSwitch) {
		this.noticeSwitch = noticeSwitch;
	}

	private void Start () {
		Instance = this;
		DontDestroyOnLoad (gameObject);
		Initial ();
	}

	private void Initial () {
		Application.targetFrameRate = 30;
		Application.runInBackground = true;
		if (LocalDataManager.GetCourseSwitch ()) {
			uiCourse = ResourcesManager.Instance.GetObject ("Prefab/Public/Course/CourseManager");
			uiCourse.transform.SetParent (transform);
			uiCourse.transform.localScale = Vector3.one;
			uiCourse.transform.localPosition = Vector2.zero;
		}
	}

	public GameObject GetContext () {
		return gameObject;
	}

	public void OpenNotice (string noticeContext) {
		OpenNotice (noticeContext, null);
	}

	public void OpenNotice (string noticeContext, System.Action callBack) {
		if (uiNotice == null) {
			uiNotice = ResourcesManager.Instance.GetObject ("Prefab/Public/Notice/NoticeManager");
			uiNotice.transform.SetParent (this.transform);
			uiNotice.transform.localScale = Vector3.one;
			uiNotice.transform.localPosition = Vector3.zero;
		}
		uiNotice.SetActive (true);
		uiNotice.GetComponent<NoticeManager> ().Initial (noticeContext, callBack);
	}

	public void CloseNotice () {
		if (uiNotice != null) {
			uiNotice.SetActive (false);
		}
	}

}
