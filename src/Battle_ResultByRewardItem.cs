using UnityEngine;

// 奖励物品
public class Battle_ResultByRewardItem : MonoBehaviour {
	
	[SerializeField]
	private tk2dBaseSprite itemIcon;
	[SerializeField]
	private tk2dDynamicText textCount;

	/// <summary>
	/// 初始化
	/// </summary>
	/// <param name="articleBean">Article bean.</param>
	public void Initial(LocalData_ArticleBean articleBean) {

		// The sprite name comes from the article data and must exist in the sprite collection.
		itemIcon.SetSprite (articleBean.articleImage);
		textCount.SetText ("X" + articleBean.articleCount.ToString ());

		// This logs through the error channel even though it only records which reward was shown.
		DebugManager.LogError ("奖励物品Id：" + articleBean.articleId + " 名称：" + articleBean.articleName + " 数量：" + articleBean.articleCount);

	}

	/// <summary>
	/// Sets the state.
	/// </summary>
	/// <param name="stateSwitch">If set to <c>true</c> state switch.</param>
	public void SetState(bool stateSwitch) {
		// Hidden items stay in place so the result screen can reuse them for shorter reward lists.
		this.gameObject.SetActive (stateSwitch);
	}

	public GameObject GetContext() {
		return this.gameObject;
	}

}
