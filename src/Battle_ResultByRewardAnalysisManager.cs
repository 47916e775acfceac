/*
 * Builds the per-question review list. Each call destroys the rows left by the previous call. It
 * then spawns one row per question from the data table and stacks the rows downward. Finally it
 * sizes the scroll area from their summed heights.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

// 详情
public class Battle_ResultByRewardAnalysisManager : MonoBehaviour {
	
	[SerializeField]
	private Transform itemParent;
	[SerializeField]
	private tk2dUIScrollableArea scrollableArea;

	private Hashtable dataTable;

	private List<GameObject> itemObjects = new List<GameObject>();

	/// <summary>
	/// 初始化
	/// </summary>
	/// <param name="dataTable">Data table.</param>
	public void Initial(Hashtable dataTable) {

		// Rows from an earlier call are destroyed first, so rebuilding the list does not leave the
		// old rows under the new ones.
		foreach(GameObject obj in itemObjects) {
			Destroy(obj);
		}
		itemObjects.Clear();

		this.dataTable = dataTable;

		List<Battle_QuestionBean> questionContexts = (List<Battle_QuestionBean>)dataTable ["questionContexts"];
		List<int> answerIndexs = (List<int>)dataTable ["answerIndexs"];

		Vector2 itemVector = new Vector2 (0, 255);
		float itemHeights = 0f;

		for (int i = 0; i < questionContexts.Count; i++) {
			GameObject itemObject = GetItem ();
			itemObject.transform.SetParent(itemParent);
			// A row counts as correct when the question's correct index equals the answer at the
			// same position, so answerIndexs needs at least as many entries as questionContexts.
			itemObject.GetComponent<Battle_ResultByRewardAnalysisItem> ().Initial (i + 1, questionContexts[i], questionContexts[i].correctAnswerIndex == answerIndexs[i]);

			itemObject.transform.localPosition = itemVector;
			// For example, the first row sits at y = 255; if its height is 120, the next row sits
			// at y = 135.
			itemVector.y -= itemObject.GetComponent<Battle_ResultByRewardAnalysisItem> ().GetHeight ();

			itemHeights += itemObject.GetComponent<Battle_ResultByRewardAnalysisItem> ().GetHeight ();
		}

		// The scroll content length is the total row height minus 600.
		scrollableArea.ContentLength = itemHeights - 600;
	}

	private GameObject GetItem() {
		GameObject itemObject = ResourcesManager.Instance.GetObject ("Prefab/Battle/Result/Reward/Analysis_Item");
		itemObjects.Add (itemObject);
		return itemObject;
	}

}
