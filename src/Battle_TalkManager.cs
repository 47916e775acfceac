/*
 * Runs the in-battle quick chat. On Awake it registers itself as the static instance, disables the
 * collider when watching, and requests the chat list. When the list arrives, it fills the chat
 * buttons and marks itself ready. A line sent by the local player closes the menu, shows in the
 * first bubble, goes out over the network and starts a cooldown that Update counts down. Lines
 * from the opponent go to the second bubble, and a talk count of -1 means no limit.
 */
using UnityEngine;

// 对话管理器
public class Battle_TalkManager : MonoBehaviour {

	public static Battle_TalkManager Instance;

	[SerializeField]
	private Animation talkAnimation;

	[SerializeField]
	private GameObject talkMask;

	[SerializeField]
	private Battle_TalkItem[] talkItems;

	private NetworkData_TalkBean talkBean;

	[SerializeField]
	private Battle_TalkProperty[] talkPropertys;

	/// <summary>
	/// Set only once the chat list has loaded; Open does nothing until then, and Reset clears it.
	/// </summary>
	private bool initialSwitch;

	// 是否 动画 打开
	private bool isAnimationOpen;

	// 次数
	private int talkCount;

	// 规定时间
	private float talkLimitTime;

	// 当前动作
	private string currentName;

	[SerializeField]
	private BoxCollider boxCollider;

	private void Awake () {
		Instance = this;

		Initial ();
	}

	/// <summary>
	/// 初始化
	/// </summary>
	private void Initial() {

		// While watching a match, the collider is disabled.
		boxCollider.enabled = BattleManager.Instance.GetMatchType () == eMatchType.Watch ? false : true;

		NetworkData_TalkManager.GetTalk (delegate (NetworkData_TalkBean talkBean) {
			this.talkBean = talkBean;

			for (int i = 0; i < talkItems.Length; i++) {
				if (i < talkBean.itemBeans.Count) {
					talkItems [i].gameObject.SetActive (true);

					talkItems [i].Initial (talkBean.itemBeans [i].talkId, talkBean.itemBeans [i].talkContext);
				} else {
					talkItems [i].gameObject.SetActive (false);
				}
			}
			// talkMaxCount seeds the remaining uses; a value of -1 is never decremented, so it
			// allows unlimited use.
			talkCount = talkBean.talkMaxCount;
			initialSwitch = true;
		});
	}

	/// <summary>
	/// 打开 对话
	/// </summary>
	private void Open() {
		if (initialSwitch) {
			if (!isAnimationOpen) {
				// The menu opens only while uses remain or the count is unlimited.
				if (talkCount > 0 || talkCount == -1) {
					currentName = "Open";
					talkAnimation.Play ("Open");
					talkMask.SetActive (true);
					isAnimationOpen = true;
				}
			}
		}
	}

	/// <summary>
	/// 关闭 对话
	/// </summary>
	private void Close() {
		// Close acts only after an Open, so the Close animation never plays twice in a row.
		if (!string.IsNullOrEmpty (currentName)) {
			if (currentName.Equals("Open")) {
				currentName = "Close";
				talkAnimation.Play ("Close");
				talkMask.SetActive (false);
				isAnimationOpen = false;
			}
		}

	}

	public void InvokeTalk(string talkId, bool isOur) {

		if (isOur) {
			Close ();
		}

		if (isOur) {
			// While the cooldown is running, the line is not sent; the bubble shows the remaining
			// seconds cut to an int, so 2.7 shows as 2.
			if (talkLimitTime <= 0) {
				talkPropertys [0].Open (GetTalk (talkId).talkContext);

				NetworkData_TalkManager.SendTalk (PlayerInfoManager.GetOurPlayerInfo ().GetPlayerId (), talkId, null);

				talkLimitTime = talkBean.talkLimitTime;
                if (talkCount != -1)
                {
                    talkCount--;
                }
            } else {
				talkPropertys [0].Open ("请" + (int)talkLimitTime + "秒之后\n重试！");
			}
		} else {
			talkPropertys [1].Open (GetTalk (talkId).talkContext);
		}

	}

	/// <summary>
	/// When watching, both sides' lines are only displayed: no cooldown, no count and no network
	/// send.
	/// </summary>
	public void InvokeTalk(string talkId, bool isOur, eMatchType matchType) {

		if (matchType != eMatchType.Watch) {
			if (isOur) {
				Close ();
			}

			if (isOur) {
				if (talkLimitTime <= 0) {
					talkPropertys [0].Open (GetTalk (talkId).talkContext);

					NetworkData_TalkManager.SendTalk (PlayerInfoManager.GetOurPlayerInfo ().GetPlayerId (), talkId, null);

					talkLimitTime = talkBean.talkLimitTime;
					if (talkCount != -1) {
						talkCount--;
					}
				} else {
					talkPropertys [0].Open ("请" + (int)talkLimitTime + "秒之\n后重试！");
				}
			} else {
				talkPropertys [1].Open (GetTalk (talkId).talkContext);
			}
		} else {
			if (isOur) {
				talkPropertys [0].Open (GetTalk (talkId).talkContext);
			} else {
				talkPropertys [1].Open (GetTalk (talkId).talkContext);
			}
		}
	}

	/// <summary>
	/// Linear search by id. It returns null when nothing matches, and callers read talkContext from
	/// the result directly.
	/// </summary>
	private NetworkData_TalkItemBean GetTalk(string talkId) {
		foreach (NetworkData_TalkItemBean talkItemBean in talkBean.itemBeans) {
			if (talkItemBean.talkId.Equals (talkId)) {
				return talkItemBean;
			}
		}
		return null;
	}

	private void Update() {
		// The cooldown ticks only while uses remain or the count is unlimited; once the count
		// reaches 0, talkLimitTime keeps its last value.
		if (talkCount > 0 || talkCount == -1) {
			if (talkLimitTime > 0) {
				talkLimitTime -= Time.deltaTime;
			}
		}
	}

	public void Reset() {
		initialSwitch = false;

		Close ();
	}

}
