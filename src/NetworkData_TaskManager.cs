/*
 * Serves task data built locally; no network request is made by either method.
 */
using UnityEngine;
using Joker.JokerJson;

public class NetworkData_TaskManager : MonoBehaviour {

	private static NetworkData_TaskBean taskBean = new NetworkData_TaskBean ();

	private static JsonObject sendData = new JsonObject ();

	public static void GetTask (string playerId, System.Action<NetworkData_TaskBean> callBack) {
		// The data is built once, on the first call: 100 identical items, each with
		// taskCompletedCount from 10 to 59. Each item gets one to three rewards taken in order
		// from Coin, Diamond and Physical, each worth 1. Later calls return the same bean.
		if (taskBean.itemBeans.Count <= 0) {
			taskBean.totalCount = 100;
			taskBean.completedCount = 30;
			for (int i = 0; i < 100; i++) {
				NetworkData_TaskItemBean taskItemBean = new NetworkData_TaskItemBean ();
				taskItemBean.taskId = "1";
				taskItemBean.taskName = "接二连三";
				taskItemBean.taskContext = "总共答对100道问题";
				taskItemBean.taskTotalCount = 100;
				taskItemBean.taskCompletedCount = Random.Range (10, 60);
				string[] tempArray = new string[]{ "Coin", "Diamond", "Physical" };
				int rewardCount = Random.Range (1, 4);
				for (int j = 0; j < rewardCount; j++) {
					taskItemBean.taskRewards.Add (tempArray [j], 1);
				}
				taskBean.itemBeans.Add (taskItemBean);
			}
		}
		if (callBack != null) {
			callBack (taskBean);
		}
	}

	/// <summary>
	/// Always reports code 200.
	/// </summary>
	public static void Receive (string taskId, System.Action<int> callBack) {
		if (callBack != null) {
			callBack (200);
		}
	}

}
