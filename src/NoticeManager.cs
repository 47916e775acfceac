/*
 * Fills a scrollable notice panel with one text item. Closing runs the optional callback first and
 * then asks PublicManager to hide the panel.
 */
using UnityEngine;

public class NoticeManager : MonoBehaviour {

	[SerializeField]
	private Transform itemParent;
	
	[SerializeField]
	private tk2dUIScrollableArea scrollableArea;

	private GameObject noticeItem;

	[SerializeField]
	private float offsetY;

	private System.Action callBack;

	public void Initial (string noticeContext, System.Action callBack) {
		// The item is created once and reused. Each call re-parents it, resets its transform and
		// sets the scroll length to the item's height minus offsetY; for example, 350 − 50 = 300.
		noticeItem = GetItem ();
		noticeItem.transform.SetParent (itemParent);
		noticeItem.transform.localScale = Vector2.one;
		noticeItem.transform.localPosition = Vector2.zero;
		NoticeItem tempNoticeItem = noticeItem.GetComponent<NoticeItem> ();
		tempNoticeItem.Initial (noticeContext);
		scrollableArea.ContentLength = tempNoticeItem.GetHeight () - offsetY;
		this.callBack = callBack;
	}
	
	private GameObject GetItem () {
		if (noticeItem != null) {
			return noticeItem;
		}
		noticeItem = ResourcesManager.Instance.GetObject ("Prefab/Public/Notice/Item");
		return noticeItem;
	}

	private void CloseEvent () {
		if (callBack != null) {
			callBack ();
		}
		PublicManager.Instance.CloseNotice ();
	}

}
