/*
 * Shifts the sort layers of tk2d sprites, dynamic text and their native-animation components under
 * this object when AddLayer changes. The setter walks the hierarchy twice: first it subtracts the
 * start layer plus the old offset, then it adds the start layer plus the new offset. The highest
 * resulting layer is stored in m_endLayer. ParseChildren recurses depth first, and it sets
 * m_startLayer and m_endLayer on any nested tk2dLayerHelper for its own subtree.
 */
using UnityEngine;

[AddComponentMenu("2D Toolkit/tk2dLayerHelper")]
public class tk2dLayerHelper : MonoBehaviour
{
	public int AddLayer
	{
		get
		{
			return this.m_addLayer;
		}
		set
		{
			int previousAddLayer = this.m_addLayer;
			this.m_addLayer = value;
			// Setting the value it already has skips both walks.
			this.IsAddLayerChanged = (previousAddLayer != this.m_addLayer);
			if (this.IsAddLayerChanged)
			{
				// The net change is the new offset minus the old one. For example, with start 10,
				// old 2 and new 5, a sprite at 7 goes to 7 - 12 = -5 and then to -5 + 15 = 10.
				this.ParseChildren(base.transform, this.m_startLayer + previousAddLayer, false);
				this.m_endLayer = this.ParseChildren(base.transform, this.m_startLayer + this.m_addLayer, true);
			}
		}
	}

	private int m_delegateSize
	{
		get
		{
			return this.m_checkDelegates.Length;
		}
	}

	private static bool CheckComponent<T>(Transform node) where T : Component
	{
		return node.GetComponent<T>() != null;
	}

	private static int SetDTIntegrationNativeAnimation(Transform node, int addLayer, bool isPlus)
	{
		tk2dDynamicTextIntegrationNativeAnimation component = node.GetComponent<tk2dDynamicTextIntegrationNativeAnimation>();
		component.textLayer += (isPlus ? addLayer : (-addLayer));
		return (int)component.textLayer;
	}

	private static int SetSpriteIntegrationNativeAnimation(Transform node, int addLayer, bool isPlus)
	{
		tk2dSpriteIntegrationNativeAnimation component = node.GetComponent<tk2dSpriteIntegrationNativeAnimation>();
		component.spriteLayer += (isPlus ? addLayer : (-addLayer));
		return (int)component.spriteLayer;
	}

	private static int SetSprite(Transform node, int addLayer, bool isPlus)
	{
		tk2dBaseSprite component = node.GetComponent<tk2dBaseSprite>();
		component.SortingOrder += (isPlus ? addLayer : (-addLayer));
		return component.SortingOrder;
	}

	private static int SetDT(Transform node, int addLayer, bool isPlus)
	{
		tk2dDynamicText component = node.GetComponent<tk2dDynamicText>();
		component.OrderLayer += (isPlus ? addLayer : (-addLayer));
		component.ForceUpdate();
		return component.OrderLayer;
	}

	public int ParseChildren(Transform node, int curLayer, bool isPlus = true)
	{
		// Because maxLayer starts at curLayer, the result is never below curLayer.
		int maxLayer = curLayer;
		for (int i = 0; i < this.m_delegateSize; i++)
		{
			if (this.m_checkDelegates[i](node))
			{
				int layer = this.m_setLayerDelegate[i](node, curLayer, isPlus);
				maxLayer = ((layer >= maxLayer) ? layer : maxLayer);
			}
		}
		for (int j = 0; j < node.childCount; j++)
		{
			Transform child = node.GetChild(j);
			tk2dLayerHelper component = child.GetComponent<tk2dLayerHelper>();
			if (component != null)
			{
				// A nested helper's start is the amount applied on this pass. Its end is
				// overwritten on each pass, so after the setter it holds the value from the adding
				// pass.
				component.m_startLayer = curLayer;
				component.m_endLayer = this.ParseChildren(child, curLayer, isPlus);
				maxLayer = ((component.m_endLayer <= maxLayer) ? maxLayer : component.m_endLayer);
			}
			else
			{
				int childLayer = this.ParseChildren(child, curLayer, isPlus);
				maxLayer = ((childLayer <= maxLayer) ? maxLayer : childLayer);
			}
		}
		return maxLayer;
	}

	private CheckComponentDelegate[] m_checkDelegates = new CheckComponentDelegate[]
	{
		CheckComponent<tk2dBaseSprite>,
		CheckComponent<tk2dDynamicTextIntegrationNativeAnimation>,
		CheckComponent<tk2dSpriteIntegrationNativeAnimation>,
		CheckComponent<tk2dDynamicText>
	};

	private SetLayerDelegate[] m_setLayerDelegate = new SetLayerDelegate[]
	{
		SetSprite,
		SetDTIntegrationNativeAnimation,
		SetSpriteIntegrationNativeAnimation,
		SetDT
	};

	public int m_startLayer;

	public int m_endLayer;

	[SerializeField]
	private int m_addLayer;

	public bool IsAddLayerChanged;

	public bool m_parseWhenStart = true;

	private delegate bool CheckComponentDelegate(Transform node);

	private delegate int SetLayerDelegate(Transform node, int addLayer, bool isPlus);
}
