/*
 * Applies one sort order to every listed tk2dLayer and tk2dParticleProperty through their
 * SortingOrder setters. componentType is only stored here and returned by GetComponentType.
 */
using UnityEngine;

public class tk2dLayers : MonoBehaviour
{
	public eComponentType GetComponentType()
	{
		return this.componentType;
	}

	public void SetLayer(int currentLayer)
	{
		foreach (tk2dLayer componentLayer in this.componentLayers)
		{
			componentLayer.SortingOrder = currentLayer;
		}
		foreach (tk2dParticleProperty particleLayer in this.particleLayers)
		{
			particleLayer.SortingOrder = currentLayer;
		}
	}

	public eComponentType componentType;

	public tk2dLayer[] componentLayers;

	public tk2dParticleProperty[] particleLayers;

	public enum eComponentType
	{
		tk2dSprite,
		tk2dBaseSprite,
		tk2dSlicedSprite,
		tk2dTiledSprite,
		unityParticle
	}
}
