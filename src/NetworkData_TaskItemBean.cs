/*
 * One task's texts, its counts, and a reward map from reward name to amount.
 */
using UnityEngine;
using System.Collections.Generic;

public class NetworkData_TaskItemBean {

	public string taskId;

	public string taskName;

	public string taskContext;

	public int taskTotalCount;

	public int taskCompletedCount;

	public Dictionary<string, int> taskRewards = new Dictionary<string, int> ();

}
