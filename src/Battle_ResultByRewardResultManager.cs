/*
 * Fills the battle result panel from the shared data table. Depending on the match type, it shows
 * role and question-type experience bars and the opponent's name with a win, loss or draw caption.
 * It also shows an add-friend button when the opponent is not yet a friend, then lays out the
 * reward slots. The add-friend handler sends a request over the network. On a reply that is not a
 * timeout, it hides the button and shows a success prompt.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Joker.Network;
using Joker.JokerJson;

// 结果
public class Battle_ResultByRewardResultManager : MonoBehaviour {

	// 角色经验动画
	[SerializeField]
	private Battle_ResultByRewardProgress roleExperience;
	// 从题型经验动画
	[SerializeField]
	private Battle_ResultByRewardProgress typeExperience;

	/// <summary>
	/// A fixed pool of reward slots; any slot past the number of rewards is hidden.
	/// </summary>
	[SerializeField]
	private Battle_ResultByRewardItem[] rewardItems;

	[SerializeField]
	private tk2dDynamicText textEnemyNameTitle;
	[SerializeField]
	private tk2dDynamicText textEnemyName;

	[SerializeField]
	private GameObject buttonAddFriend;

	/// <summary>
	/// Kept from Initial so the add-friend handler can read the opponent's player id later.
	/// </summary>
	private Hashtable dataTable;

	/// <summary>
	/// Reset to false at the end of every Initial; AddFriendEvent sends its request only while this
	/// is false.
	/// </summary>
	private bool addFriendSwitch;

	/// <summary>
	/// 初始化
	/// </summary>
	/// <param name="dataTable">Data table.</param>
	public void Initial(Hashtable dataTable) {

		this.dataTable = dataTable;

		eMatchType matchType = (eMatchType)(int)dataTable ["matchType"];

		switch (matchType) {
		case eMatchType.Challenge:

			roleExperience.GetContext ().SetActive (true);
			// The role bar takes "exp" as the current experience and "roleGetExperience" as the
			// gain; each key must hold the type it is cast to, or the cast throws.
			roleExperience.InitialByRole ((string)dataTable ["roleId"], (int)dataTable ["roleLevel"], (int)dataTable ["exp"], (int)dataTable ["roleGetExperience"]);

			typeExperience.GetContext ().SetActive (true);
			// The question-type bar reads its current experience from the "huatiExp" entry.
			typeExperience.InitialByQuestionType ((string)dataTable ["questionTypeId"], (int)dataTable ["questionTypeLevel"], (int)dataTable ["huatiExp"], (int)dataTable ["questionTypeGetExperience"]);

			textEnemyNameTitle.gameObject.SetActive (true);
			textEnemyName.gameObject.SetActive (true);

			textEnemyName.SetText ((string)dataTable ["enemyNickname"]);

			// A battleResult of 1 shows the victory caption in the victory colour, 0 shows the
			// defeat caption, and any other value shows the draw caption.
			if ((int)dataTable ["battleResult"] == 1) {
				textEnemyNameTitle.SetText ("您战胜了");
				textEnemyNameTitle.SetColor (ValueManager.victoryColor);
			} else if ((int)dataTable ["battleResult"] == 0) {
				textEnemyNameTitle.SetText ("您败给了");
				textEnemyNameTitle.SetColor (ValueManager.failureColor);
			} else {
				textEnemyNameTitle.SetText ("您打平了");
				textEnemyNameTitle.SetColor (ValueManager.tiedColor);
			}

			// The add-friend button is shown only when isFriend is false.
			buttonAddFriend.SetActive (!(bool)dataTable ["isFriend"]);


			break;
		case eMatchType.Friend:

			roleExperience.GetContext ().SetActive (true);
			roleExperience.InitialByRole ((string)dataTable ["roleId"], (int)dataTable ["roleLevel"], (int)dataTable ["exp"], (int)dataTable ["roleGetExperience"]);

			typeExperience.GetContext ().SetActive (true);
			typeExperience.InitialByQuestionType ((string)dataTable ["questionTypeId"], (int)dataTable ["questionTypeLevel"], (int)dataTable ["huatiExp"], (int)dataTable ["questionTypeGetExperience"]);

			textEnemyNameTitle.gameObject.SetActive (true);
			textEnemyName.gameObject.SetActive (true);

			textEnemyName.SetText ((string)dataTable ["enemyNickname"]);

			if ((int)dataTable ["battleResult"] == 1) {
				textEnemyNameTitle.SetText ("您战胜了");
				textEnemyNameTitle.SetColor (ValueManager.victoryColor);
			} else if ((int)dataTable ["battleResult"] == 0) {
				textEnemyNameTitle.SetText ("您败给了");
				textEnemyNameTitle.SetColor (ValueManager.failureColor);
			} else {
				textEnemyNameTitle.SetText ("您打平了");
				textEnemyNameTitle.SetColor (ValueManager.tiedColor);
			}

			buttonAddFriend.SetActive (!(bool)dataTable ["isFriend"]);

			break;
		case eMatchType.Practice:
			
			// Practice hides the question-type bar, the opponent's name and the add-friend button.
			typeExperience.GetContext ().SetActive (false);

			textEnemyNameTitle.gameObject.SetActive (false);
			textEnemyName.gameObject.SetActive (false);

			buttonAddFriend.SetActive (false);
			break;
		case eMatchType.Endless:

			// Endless shows the role experience bar and hides everything that concerns an
			// opponent.
			roleExperience.GetContext ().SetActive (true);
			roleExperience.InitialByRole ((string)dataTable ["roleId"], (int)dataTable ["roleLevel"], (int)dataTable ["exp"], (int)dataTable ["roleGetExperience"]);

			typeExperience.GetContext ().SetActive (false);

			textEnemyNameTitle.gameObject.SetActive (false);
			textEnemyName.gameObject.SetActive (false);

			buttonAddFriend.SetActive (false);
			break;
		}
			
		// Rewards are laid out after the switch, for every match type.
		SetRewardArticles (dataTable);

		addFriendSwitch = false;
	}

	private void SetRewardArticles(Hashtable dataTable) {
		// Without a "rewardArticles" key, every reward slot is hidden.
		if (dataTable.ContainsKey ("rewardArticles")) {

			List<LocalData_ArticleBean> rewardArticles = (List<LocalData_ArticleBean>)dataTable ["rewardArticles"];

			// Positions are spread evenly around x = 0, 200 apart, at y = -20; for example, three
			// rewards go to x = -200, 0 and 200.
			Vector2[] v2 = new Vector2[rewardArticles.Count];

			if (v2.Length == 1) {
				v2 [0] = new Vector2 (0, -20);
			} else if (v2.Length == 2) {
				v2 [0] = new Vector2 (-100, -20);
				v2 [1] = new Vector2 (100, -20);
			} else if (v2.Length == 3) {
				v2 [0] = new Vector2 (-200, -20);
				v2 [1] = new Vector2 (0, -20);
				v2 [2] = new Vector2 (200, -20);
			} else if (v2.Length == 4) {
				v2 [0] = new Vector2 (-300, -20);
				v2 [1] = new Vector2 (-100, -20);
				v2 [2] = new Vector2 (100, -20);
				v2 [3] = new Vector2 (300, -20);
			} else if (v2.Length == 5) {
				v2 [0] = new Vector2 (-400, -20);
				v2 [1] = new Vector2 (-200, -20);
				v2 [2] = new Vector2 (0, -20);
				v2 [3] = new Vector2 (200, -20);
				v2 [4] = new Vector2 (400, -20);
			}

			// The loop walks the slots rather than the rewards, so a reward is shown only if there
			// is a slot for it.
			for (int i = 0; i < rewardItems.Length; i++) {
				if (i < rewardArticles.Count) {
					rewardItems [i].SetState (true);
					rewardItems [i].Initial (rewardArticles [i]);

					rewardItems [i].transform.localPosition = v2 [i];
				} else {
					rewardItems [i].SetState (false);
				}
			}

		} else {
			for (int i = 0; i < rewardItems.Length; i++) {
				rewardItems [i].SetState (false);
			}
		}
	}

	/// <summary>
	/// Opens the loading overlay before sending; the reply callback closes it before checking for a
	/// timeout.
	/// </summary>
	private void AddFriendEvent() {
		if (!addFriendSwitch) {
			LoadingManager.Instance.Open ();
			JsonObject jsonObject = new JsonObject ();
			jsonObject.Add ("playerId", PlayerInfoManager.GetOurPlayerInfo ().GetPlayerId ());
			// The friend id is the opponent's id, taken from the table stored by Initial.
			jsonObject.Add ("friendId", dataTable ["enemyPlayerId"]);
			JokerNetwork.Send ("logic.playerHandler.addFriend", jsonObject, delegate(JsonObject resultJsonObject) {
				DebugManager.LogError ("加为好友：" + resultJsonObject.ToString ());
				LoadingManager.Instance.Close ();
				// A reply that is not a timeout hides the button so it cannot send again. A
				// timeout leaves the button visible and shows the timeout prompt.
				if (!JokerNetwork.CheckTimeout (resultJsonObject)) {
					buttonAddFriend.SetActive (false);
					SingletonManager<PromptBoxManager>.Instance.Open (PromptIdManager.SuccessAddFriend);
				} else {
					SingletonManager<PromptBoxManager>.Instance.Open (PromptIdManager.NetworkTimeout);
				}
			});
		}
	}

}
