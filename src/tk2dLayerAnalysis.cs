/*
 * Walks this object's hierarchy depth first, looking on each node for four tk2d component kinds.
 * Each kind is handled by three delegates that share an array index: a finder, a type test and a
 * layer accessor. The accessor reads the layer when passed null, and writes it (with a rebuild for
 * sprites and text) when passed a value. Parse clears earlier results, adds m_addLayer to each
 * component it finds and lists that component in componentList. It then sets m_startLayer and
 * m_endLayer to the lowest and highest layer in that list.
 */
using System.Collections.Generic;
using UnityEngine;

[AddComponentMenu("2D Toolkit/tk2dLayerAnalysis")]
public class tk2dLayerAnalysis : MonoBehaviour
{
	private int m_delegateSize
	{
		get
		{
			return this.m_checkDelegates.Length;
		}
	}

	private static Component CheckComponent<T>(Transform node) where T : Component
	{
		return node.GetComponent<T>();
	}

	private static bool IsComponent<T>(Component component) where T : Component
	{
		return (component as T) != null;
	}

	private static int SetDTIntegrationNativeAnimation(Component component, int? layer = null)
	{
		tk2dDynamicTextIntegrationNativeAnimation textAnimation = component as tk2dDynamicTextIntegrationNativeAnimation;
		if (layer != null)
		{
			textAnimation.textLayer = layer.Value;
		}
		return (int)textAnimation.textLayer;
	}

	private static int SetSpriteIntegrationNativeAnimation(Component component, int? layer = null)
	{
		tk2dSpriteIntegrationNativeAnimation spriteAnimation = component as tk2dSpriteIntegrationNativeAnimation;
		if (layer != null)
		{
			spriteAnimation.spriteLayer = layer.Value;
		}
		return (int)spriteAnimation.spriteLayer;
	}

	private static int SetSprite(Component component, int? layer = null)
	{
		tk2dBaseSprite sprite = component as tk2dBaseSprite;
		if (layer != null)
		{
			sprite.SortingOrder = layer.Value;
			sprite.ForceBuild();
		}
		return sprite.SortingOrder;
	}

	private static int SetDT(Component component, int? layer = null)
	{
		tk2dDynamicText dynamicText = component as tk2dDynamicText;
		if (layer != null)
		{
			dynamicText.OrderLayer = layer.Value;
			dynamicText.ForceUpdate();
		}
		return dynamicText.OrderLayer;
	}

	public void Parse()
	{
		// The shift is applied on every call. For example, a sprite at 5 with m_addLayer 3 goes to
		// 8 after one Parse and to 11 after a second.
		this.Reset();
		this.ParseChildren(base.transform);
		this.GetStarEndLayerNum();
	}

	public void Reset()
	{
		this.componentList.Clear();
		// These extremes let the first component's layer replace both bounds. If no component is
		// found, the bounds stay at these values.
		this.m_startLayer = int.MaxValue;
		this.m_endLayer = int.MinValue;
	}

	public int GetComponentLayer(Component component)
	{
		// If no type test matches, the result is int.MinValue. If more than one matches, the last
		// match in array order decides.
		int result = int.MinValue;
		for (int i = 0; i < this.m_delegateSize; i++)
		{
			if (this.m_checkIsDelegates[i](component))
			{
				result = this.m_setLayerDelegate[i](component, null);
			}
		}
		return result;
	}

	public void SetComponentLayer(Component component, int layer)
	{
		for (int i = 0; i < this.m_delegateSize; i++)
		{
			if (this.m_checkIsDelegates[i](component))
			{
				this.m_setLayerDelegate[i](component, layer);
			}
		}
	}

	public void GetStarEndLayerNum()
	{
		this.componentList.ForEach(delegate(Component component)
		{
			int componentLayer = this.GetComponentLayer(component);
			// This keeps a running minimum and maximum. For example, layers 4, 9 and 2 give a
			// start of 2 and an end of 9.
			this.m_startLayer = ((this.m_startLayer < componentLayer) ? this.m_startLayer : componentLayer);
			this.m_endLayer = ((this.m_endLayer > componentLayer) ? this.m_endLayer : componentLayer);
		});
	}

	public void ParseChildren(Transform node)
	{
		for (int i = 0; i < this.m_delegateSize; i++)
		{
			Component component = this.m_checkDelegates[i](node);
			if (component != null)
			{
				int layer = this.m_setLayerDelegate[i](component, null);
				// The new layer is the read layer plus the offset, for example 5 + 3 = 8. Each
				// kind found on a node is shifted and listed once, so one node can add several
				// entries.
				this.m_setLayerDelegate[i](component, layer + this.m_addLayer);
				this.componentList.Add(component);
			}
		}
		for (int j = 0; j < node.childCount; j++)
		{
			this.ParseChildren(node.GetChild(j));
		}
	}

	/// <summary>
	/// The three arrays must stay in the same order, with index i naming the same kind in each.
	/// Their length comes only from this array.
	/// </summary>
	private CheckComponentDelegate[] m_checkDelegates = new CheckComponentDelegate[]
	{
		CheckComponent<tk2dBaseSprite>,
		CheckComponent<tk2dDynamicTextIntegrationNativeAnimation>,
		CheckComponent<tk2dSpriteIntegrationNativeAnimation>,
		CheckComponent<tk2dDynamicText>
	};

	private CheckIsComponent[] m_checkIsDelegates = new CheckIsComponent[]
	{
		IsComponent<tk2dBaseSprite>,
		IsComponent<tk2dDynamicTextIntegrationNativeAnimation>,
		IsComponent<tk2dSpriteIntegrationNativeAnimation>,
		IsComponent<tk2dDynamicText>
	};

	private SetLayerDelegate[] m_setLayerDelegate = new SetLayerDelegate[]
	{
		SetSprite,
		SetDTIntegrationNativeAnimation,
		SetSpriteIntegrationNativeAnimation,
		SetDT
	};

	public List<Component> componentList = new List<Component>();

	public int m_addLayer;

	public int m_startLayer = int.MaxValue;

	public int m_endLayer = int.MinValue;

	private delegate Component CheckComponentDelegate(Transform node);

	private delegate bool CheckIsComponent(Component component);

	private delegate int SetLayerDelegate(Component component, int? layer = null);
}
