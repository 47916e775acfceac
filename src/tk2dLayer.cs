/*
 * Keeps the renderer's sortingOrder equal to the serialized renderLayer. Awake takes the
 * renderer's current order, and Update writes renderLayer back each frame, in edit mode too,
 * whenever the two differ. Setting SortingOrder goes through the same check and updates both
 * values.
 */
using UnityEngine;

[ExecuteInEditMode]
[AddComponentMenu("2D Toolkit/tk2dLayer")]
public class tk2dLayer : MonoBehaviour
{
	private Renderer CachedRenderer
	{
		get
		{
			if (_cachedRenderer == null)
			{
				_cachedRenderer = GetComponent<Renderer>();
			}
			return _cachedRenderer;
		}
	}

	public int SortingOrder
	{
		get
		{
			return CachedRenderer.sortingOrder;
		}
		set
		{
			UpdateLayer(value);
		}
	}

	private void UpdateLayer(int renderLayer)
	{
		if (CachedRenderer.sortingOrder != renderLayer)
		{
			this.renderLayer = renderLayer;
			CachedRenderer.sortingOrder = renderLayer;
		}
	}

	private void Awake()
	{
		renderLayer = CachedRenderer.sortingOrder;
		CachedRenderer.sortingOrder = renderLayer;
	}

	private void Update()
	{
		UpdateLayer(renderLayer);
	}

	private Renderer _cachedRenderer;

	[SerializeField]
	protected int renderLayer;
}
