/*
 * One scrolling quiz page: the manager takes its GameObject through GetContext and sets every wall
 * sprite's sorting order at once.
 */
using UnityEngine;

public class Battle_EndlessContext : MonoBehaviour {

	// 边框
	[SerializeField]
	tk2dBaseSprite[] contextWalls;

	// 设置图层
	public void SetWallLayer(int layerValue){
		for(int i = 0; i< contextWalls.Length; i ++){
			contextWalls[i].SortingOrder = layerValue;
		}
	}

	// 得到问题节点
	public GameObject GetContext(){
		return gameObject;
	}
}
