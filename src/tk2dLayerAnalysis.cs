using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Walks the whole subtree and shifts every sprite and dynamic text, plain or native-animation, by
/// m_addLayer. It then records the lowest and highest resulting order.
/// </summary>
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

	/// <summary>
	/// With layer null this only reads; with a value it writes and returns the new order. Because
	/// of the as-cast, a component of another type throws, so callers check it with the matching
	/// IsComponent entry first.
	/// </summary>
	private static int Settk2dDTIntegrationNativeAniamtion(Component component, int? layer = null)
	{
		tk2dDynamicTextIntegrationNativeAnimation tk2dDynamicTextIntegrationNativeAnimation = component as tk2dDynamicTextIntegrationNativeAnimation;
		if (layer != null)
		{
			tk2dDynamicTextIntegrationNativeAnimation.textLayer = layer.Value;
		}
		return (int)tk2dDynamicTextIntegrationNativeAnimation.textLayer;
	}

	private static int SetSpriteIntegrationNativeAnimation(Component component, int? layer = null)
	{
		tk2dSpriteIntegrationNativeAnimation tk2dSpriteIntegrationNativeAnimation = component as tk2dSpriteIntegrationNativeAnimation;
		if (layer != null)
		{
			tk2dSpriteIntegrationNativeAnimation.spriteLayer = layer.Value;
		}
		return (int)tk2dSpriteIntegrationNativeAnimation.spriteLayer;
	}

	private static int SetSprite(Component component, int? layer = null)
	{
		tk2dBaseSprite tk2dBaseSprite = component as tk2dBaseSprite;
		if (layer != null)
		{
			tk2dBaseSprite.SortingOrder = layer.Value;
			tk2dBaseSprite.ForceBuild();
		}
		return tk2dBaseSprite.SortingOrder;
	}

	private static int SetDT(Component component, int? layer = null)
	{
		tk2dDynamicText tk2dDynamicText = component as tk2dDynamicText;
		if (layer != null)
		{
			tk2dDynamicText.OrderLayer = layer.Value;
			tk2dDynamicText.ForceUpdate();
		}
		return tk2dDynamicText.OrderLayer;
	}

	/// <summary>
	/// Each call shifts the layers again. With m_addLayer 5, a sprite at 10 becomes 15, and then 20
	/// on a second Parse.
	/// </summary>
	public void Parse()
	{
		this.Reset();
		this.ParseChildren(base.transform);
		this.GetStarEndLayerNum();
	}

	public void Reset()
	{
		this.componentList.Clear();
		// These sentinels let the first component set both bounds. If nothing is found, start
		// stays above end.
		this.m_startLayer = 2147483647;
		this.m_endLayer = -2147483648;
	}

	/// <summary>
	/// If several type entries match, the last one in array order wins. int.MinValue means no entry
	/// matched.
	/// </summary>
	public int GetComponentLayer(Component component)
	{
		int result = -2147483648;
		for (int i = 0; i < this.m_delegateSize; i++)
		{
			if (this.m_checkIsDelegates[i].Invoke(component))
			{
				result = this.m_setLayerDelegate[i].Invoke(component, null);
			}
		}
		return result;
	}

	public void SetComponentLayer(Component component, int layer)
	{
		for (int i = 0; i < this.m_delegateSize; i++)
		{
			if (this.m_checkIsDelegates[i].Invoke(component))
			{
				this.m_setLayerDelegate[i].Invoke(component, new int?(layer));
			}
		}
	}

	public void GetStarEndLayerNum()
	{
		this.componentList.ForEach(delegate(Component tr)
		{
			int componentLayer = this.GetComponentLayer(tr);
			this.m_startLayer = ((this.m_startLayer < componentLayer) ? this.m_startLayer : componentLayer);
			this.m_endLayer = ((this.m_endLayer > componentLayer) ? this.m_endLayer : componentLayer);
		});
	}

	/// <summary>
	/// A node is handled before its children. A node with several matching components adds one list
	/// entry per match.
	/// </summary>
	public void ParseChildren(Transform node)
	{
		for (int i = 0; i < this.m_delegateSize; i++)
		{
			Component component = this.m_checkDelegates[i].Invoke(node);
			if (component != null)
			{
				int? num = this.m_setLayerDelegate[i].Invoke(component, null);
				// Example: a read of 10 with m_addLayer 3 writes 13.
				num = ((num == null) ? null : new int?(num.GetValueOrDefault() + this.m_addLayer));
				this.m_setLayerDelegate[i].Invoke(component, num);
				this.componentList.Add(component);
			}
		}
		for (int j = 0; j < node.childCount; j++)
		{
			this.ParseChildren(node.GetChild(j));
		}
	}

	/// <summary>
	/// The three arrays are parallel: index i must name the same type in each, and all must have
	/// m_checkDelegates' length.
	/// </summary>
	private tk2dLayerAnalysis.CheckComponentDelegate[] m_checkDelegates = new tk2dLayerAnalysis.CheckComponentDelegate[]
	{
		new tk2dLayerAnalysis.CheckComponentDelegate(tk2dLayerAnalysis.CheckComponent<tk2dBaseSprite>),
		new tk2dLayerAnalysis.CheckComponentDelegate(tk2dLayerAnalysis.CheckComponent<tk2dDynamicTextIntegrationNativeAnimation>),
		new tk2dLayerAnalysis.CheckComponentDelegate(tk2dLayerAnalysis.CheckComponent<tk2dSpriteIntegrationNativeAnimation>),
		new tk2dLayerAnalysis.CheckComponentDelegate(tk2dLayerAnalysis.CheckComponent<tk2dDynamicText>)
	};

	private tk2dLayerAnalysis.CheckIsComponent[] m_checkIsDelegates = new tk2dLayerAnalysis.CheckIsComponent[]
	{
		new tk2dLayerAnalysis.CheckIsComponent(tk2dLayerAnalysis.IsComponent<tk2dBaseSprite>),
		new tk2dLayerAnalysis.CheckIsComponent(tk2dLayerAnalysis.IsComponent<tk2dDynamicTextIntegrationNativeAnimation>),
		new tk2dLayerAnalysis.CheckIsComponent(tk2dLayerAnalysis.IsComponent<tk2dSpriteIntegrationNativeAnimation>),
		new tk2dLayerAnalysis.CheckIsComponent(tk2dLayerAnalysis.IsComponent<tk2dDynamicText>)
	};

	private tk2dLayerAnalysis.SetLayerDelegate[] m_setLayerDelegate = new tk2dLayerAnalysis.SetLayerDelegate[]
	{
		new tk2dLayerAnalysis.SetLayerDelegate(tk2dLayerAnalysis.SetSprite),
		new tk2dLayerAnalysis.SetLayerDelegate(tk2dLayerAnalysis.Settk2dDTIntegrationNativeAniamtion),
		new tk2dLayerAnalysis.SetLayerDelegate(tk2dLayerAnalysis.SetSpriteIntegrationNativeAnimation),
		new tk2dLayerAnalysis.SetLayerDelegate(tk2dLayerAnalysis.SetDT)
	};

	public List<Component> componentList = new List<Component>();

	public int m_addLayer;

	public int m_startLayer = 2147483647;

	public int m_endLayer = -2147483648;

	private delegate Component CheckComponentDelegate(Transform node);

	private delegate bool CheckIsComponent(Component component);

	private delegate int SetLayerDelegate(Component component, int? layer = null);
}
