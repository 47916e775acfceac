/*
 * Keeps a per-name cache of tk2dSpriteCollectionData assets that are loaded from Resources under
 * defaultPath and stored as name/data pairs in collectionDatas. The static helpers all go through
 * Instance, which Awake sets, so they only work after this component has woken. GetCollectionData
 * and PreLoadCollectionData follow the same path: search by name, and on a miss load the asset and
 * append it. The Release overloads null out entries and remove them. OnDestroy empties the whole
 * cache and clears Instance.
 */
using UnityEngine;
using System.Collections.Generic;
using IO = System.IO;

public class SpriteCollectionManager : MonoBehaviour {

	/// <summary>
	/// Set in Awake and reset to null in OnDestroy. The static wrappers dereference it without a
	/// null check.
	/// </summary>
	public static SpriteCollectionManager Instance;

	public List<SpriteCollectionDataProperty>	collectionDatas;
	/// <summary>
	/// Scratch slot for the single-entry Release overloads. It carries the matched entry from the
	/// search loop to the removal, then is reset to null.
	/// </summary>
	private SpriteCollectionDataProperty		collectionProperty;
	/// <summary>
	/// Holds the most recently loaded asset. Each cache miss overwrites it.
	/// </summary>
	private tk2dSpriteCollectionData			collectionData;
	public  string								defaultPath = "Collection/Bullet/" ;

	public static tk2dSpriteCollectionData GetSpriteCollectionData(string collectionDataName)
	{
		return Instance.GetCollectionData(collectionDataName);
	}

	public static void LoadSpriteCollectionData()
	{ 

	}

	public static void PreSpriteLoadCollectionData(string collectionDataName)
	{
		Instance.PreLoadCollectionData(collectionDataName);
	}

	public static void PreSpriteLoadCollectionDatas(List<string> collectionDataNames)
	{
		Instance.PreLoadCollectionDatas(collectionDataNames);
	}

	/// <summary>
	/// Does a linear search by name. The empty-list branch gives the same result as a miss. A null
	/// load result is still cached under its name, so later calls return null without loading
	/// again.
	/// </summary>
	tk2dSpriteCollectionData GetCollectionData(string collectionDataName)
	{
		if(collectionDatas == null)
		{
			collectionDatas	= new List<SpriteCollectionDataProperty>();
		}

		if(collectionDatas.Count == 0)
		{
			collectionData	= LoadCollectionData(collectionDataName);
			AddCollectionData(collectionDataName, collectionData);
			return collectionData;
		}

		for(int i = 0; i < collectionDatas.Count; i++)
		{
			if(collectionDatas[i].collectionDataName == collectionDataName)
			{
				return collectionDatas[i].collectionData;
			}
		}

		collectionData		= LoadCollectionData(collectionDataName);
		AddCollectionData(collectionDataName, collectionData);
		return collectionData;
	}

	/// <summary>
	/// For the name "Fire" the path is "Collection/Bullet/Fire/Fire Data/Fire". The "as" cast
	/// yields null if the asset is missing or has another type.
	/// </summary>
	tk2dSpriteCollectionData LoadCollectionData(string collectionDataName)
	{
		return Resources.Load( defaultPath + 
							   collectionDataName + "/" + 
							   collectionDataName + " Data/" +
							   collectionDataName, 
							   typeof(tk2dSpriteCollectionData)) as tk2dSpriteCollectionData;
	}

	void AddCollectionData(string collectionDataName, tk2dSpriteCollectionData collectionData)
	{
		if(collectionDatas == null)
		{
			collectionDatas = new List<SpriteCollectionDataProperty>();
		}

		SpriteCollectionDataProperty property 	= new SpriteCollectionDataProperty();
		property.collectionDataName				= collectionDataName;
		property.collectionData					= collectionData;
		
		if (!collectionDatas.Contains(property))
		{
			collectionDatas.Add(property);
		}
	}

	void Awake()
	{
		Instance = this;
	}

	/// <summary>
	/// Public twin of GetCollectionData, with the same lookup and the same load-on-miss.
	/// </summary>
	public tk2dSpriteCollectionData PreLoadCollectionData(string collectionDataName)
	{
		if(collectionDatas == null)
		{
			collectionDatas	= new List<SpriteCollectionDataProperty>();
		}

		if(collectionDatas.Count == 0)
		{
			collectionData	= LoadCollectionData(collectionDataName);
			AddCollectionData(collectionDataName, collectionData);
			return collectionData;
		}

		for(int i = 0; i < collectionDatas.Count; i++)
		{
			if(collectionDatas[i].collectionDataName == collectionDataName)
			{
				return collectionDatas[i].collectionData;
			}
		}

		collectionData		= LoadCollectionData(collectionDataName);
		AddCollectionData(collectionDataName, collectionData);
		return collectionData;
	}

	public void PreLoadCollectionDatas(List<string> collectionDataNames)
	{
		for(int i = 0; i < collectionDataNames.Count; i++)
		{
			PreLoadCollectionData(collectionDataNames[i]);
		}
	}

	/********Assign EditorTime Release 千萬注意 一但Release了該Data 在oneBullet內要記得 Assign null給Reference*/
	public void Release(string collectionDataName)
	{
		// If several entries share the name, every one has its data nulled, but only the last
		// match is removed from the list.
		for(int i = 0; i < collectionDatas.Count; i++)
		{
			if(collectionDatas[i].collectionDataName == collectionDataName)
			{
				collectionDatas[i].collectionData = null;
				collectionProperty				  = collectionDatas[i];
			}
		}

		if(collectionProperty != null)
		{
			collectionDatas.Remove(collectionProperty);
			collectionProperty = null;
		}
	}

	public void Release(tk2dSpriteCollectionData collectionData)
	{
		// Matches by reference. Passing null matches entries whose data is already null.
		for(int i = 0; i < collectionDatas.Count; i++)
		{
			if(collectionDatas[i].collectionData == collectionData)
			{
				collectionDatas[i].collectionData = null;
				collectionProperty				  = collectionDatas[i];
			}
		}

		if(collectionProperty != null)
		{
			collectionDatas.Remove(collectionProperty);
			collectionProperty = null;
		}
	}

	/// <summary>
	/// Empties the cache but keeps Instance, so the static helpers still work afterwards.
	/// </summary>
	public void Release()
	{
		for(int i = 0; i < collectionDatas.Count; i++)
		{
			collectionDatas[i].collectionData = null;
		}

		collectionDatas.Clear();
		collectionData 	 = null;
		collectionProperty = null;
	}

	/// <summary>
	/// Same clearing as the public Release(). Passing true also drops the static Instance.
	/// </summary>
	void Release(bool instanceSwitch)
	{
		for(int i = 0; i < collectionDatas.Count; i++)
		{
			collectionDatas[i].collectionData = null;
		}
		
		collectionDatas.Clear();
		collectionData 	   = null;
		collectionProperty = null;

		if(instanceSwitch)
		{
			Instance 		 = null;
		}
	}

	/// <summary>
	/// Passes true so that static calls made after destruction no longer reach this object.
	/// </summary>
	void OnDestroy()
	{
		Release(true);
	}
}
