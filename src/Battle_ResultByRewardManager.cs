/*
 * Switches the battle reward screen between a result panel and an analysis panel. Initial picks
 * which tab buttons show from the match type, opens the result panel and passes the data table to
 * it. The table is kept so the analysis panel can be built from it when that tab is opened.
 * Opening one panel closes the other and swaps the two buttons' sprites and sorting orders, so the
 * selected button is drawn above the other.
 */
using UnityEngine;
using System.Collections;

// 奖励
public class Battle_ResultByRewardManager : MonoBehaviour {
	
	[SerializeField]
	private GameObject buttonResult;
	[SerializeField]
	private GameObject buttonAnalysis;

	[SerializeField]
	private GameObject resultObject;
	[SerializeField]
	private GameObject analysisObject;

	private Hashtable dataTable;

	/// <summary>
	/// 初始化
	/// </summary>
	/// <param name="dataTable">Data table.</param>
	public void Initial(Hashtable dataTable) {

		this.dataTable = dataTable;

		// The match type is stored in the table as a boxed int; it is unboxed to int and then cast
		// to the enum.
		eMatchType matchType = (eMatchType)(int)dataTable ["matchType"];

		// Match types not listed here leave the buttons and panels as they were, but the result
		// panel is still initialised below.
		switch (matchType) {
		case eMatchType.Challenge:
			buttonResult.SetActive (true);
			buttonAnalysis.SetActive (true);
			OpenResult ();
			CloseAnalysis ();
			break;
		case eMatchType.Friend:
			buttonResult.SetActive (true);
			buttonAnalysis.SetActive (true);
			OpenResult ();
			CloseAnalysis ();
			break;
		case eMatchType.Practice:
			buttonResult.SetActive (true);
			OpenResult ();
			CloseAnalysis ();
			break;
		case eMatchType.Endless:
			buttonResult.SetActive (false);
			buttonAnalysis.SetActive (false);
			OpenResult ();
			CloseAnalysis ();
			break;
		}

		resultObject.GetComponent<Battle_ResultByRewardResultManager> ().Initial (dataTable);

	}

	/// <summary>
	/// Opens the result.
	/// </summary>
	private void OpenResult() {
		CloseAnalysis ();

		// The selected button gets the pressed sprite and sorting order 214, one above the other
		// button's 213.
		buttonResult.GetComponent<tk2dBaseSprite> ().SetSprite ("Button_Select_Default_Press");
		buttonResult.GetComponent<tk2dBaseSprite> ().SortingOrder = 214;

		buttonAnalysis.GetComponent<tk2dBaseSprite> ().SetSprite ("Button_Select_Default_Normal");
		buttonAnalysis.GetComponent<tk2dBaseSprite> ().SortingOrder = 213;

		resultObject.SetActive (true);
	}

	/// <summary>
	/// Closes the result.
	/// </summary>
	private void CloseResult() {

		resultObject.SetActive (false);
	}

	/// <summary>
	/// Opens the analysis.
	/// </summary>
	private void OpenAnalysis() {
		CloseResult ();

		buttonResult.GetComponent<tk2dBaseSprite> ().SetSprite ("Button_Select_Default_Normal");
		buttonResult.GetComponent<tk2dBaseSprite> ().SortingOrder = 213;

		buttonAnalysis.GetComponent<tk2dBaseSprite> ().SetSprite ("Button_Select_Default_Press");
		buttonAnalysis.GetComponent<tk2dBaseSprite> ().SortingOrder = 214;

		analysisObject.SetActive (true);

		// The analysis list is rebuilt on every open, and its manager destroys the rows from the
		// previous build first.
		analysisObject.GetComponent<Battle_ResultByRewardAnalysisManager> ().Initial (dataTable);
	}

	/// <summary>
	/// Closes the analysis.
	/// </summary>
	private void CloseAnalysis() {

		analysisObject.SetActive (false);
	}

	private void ReturnEvent() {
		Battle_ResultManager.Instance.ReturnEventByReward ();
	}

}
