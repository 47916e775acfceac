/*
 * Feeds prop data to scene-assigned prop slots and routes display-only use requests to the slot
 * with a given prop id. Instance is set in Awake.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 对战道具管理脚本
/// </summary>
public class Battle_PropManager : MonoBehaviour
{
	/// <summary>
	/// 实例化
	/// </summary>
	public static Battle_PropManager Instance;

	/// <summary>
	/// 道具信息节点
	/// </summary>
	[SerializeField]
	private Battle_PropInfo[] propInfos;

	private void Awake()
	{
		Instance = this;
	}

	/// <summary>
	/// 初始化
	/// </summary>
	/// <param name="propBeans">道具数据列表</param>
	public void Initial( List<LocalData_PropBean> propBeans, bool desplayCountSwitch ) 
	{
		for( int i = 0 ; i < propInfos.Length ; i ++ ) 
		{
			// Slots pair with list entries by index, so propBeans needs at least propInfos.Length
			// entries.
			propInfos[ i ].Initial( i , propBeans[ i ], desplayCountSwitch );
		}
	}

	public void Initial( List<LocalData_PropBean> propBeans )
	{
		Initial( propBeans , true );
	}

	public void UsePropByDesplay( string propId , eRoleCamp roleCamp ) 
	{
		for( int i = 0 ; i < propInfos.Length ; i ++ ) 
		{
			// Every matching slot plays the effect; with no match nothing happens.
			if( propInfos[i].GetPropId().Equals( propId ) ) 
			{
				propInfos[ i ].UsePropByDesplay( roleCamp );
			}
		}
	}
}
