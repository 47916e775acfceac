/*
 * Holds task totals and items. Initial zeroes both counts and empties the list while keeping the
 * same list object.
 */
using UnityEngine;
using System.Collections.Generic;

public class NetworkData_TaskBean {

	public int totalCount;

	public int completedCount;

	public List<NetworkData_TaskItemBean> itemBeans = new List<NetworkData_TaskItemBean> ();

	public void Initial () {
		totalCount = 0;
		completedCount = 0;
		itemBeans.Clear ();
	}

}
