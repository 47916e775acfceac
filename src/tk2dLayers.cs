using UnityEngine;

public class tk2dLayers : MonoBehaviour
{
	public tk2dLayers.eComponentType GetComponentType()
	{
		return this.componentType;
	}

	/// <summary>
	/// Puts every listed layer and particle on one order so the group draws together. Both arrays
	/// must be assigned, or the loops throw.
	/// </summary>
	public void SetLayer(int currentLayer)
	{
		tk2dLayer[] array = this.componentLayers;
		for (int i = 0; i < array.Length; i++)
		{
			tk2dLayer tk2dLayer = array[i];
			tk2dLayer.SortingOrder = currentLayer;
		}
		tk2dParticleProperty[] array2 = this.particleLayers;
		for (int j = 0; j < array2.Length; j++)
		{
			tk2dParticleProperty tk2dParticleProperty = array2[j];
			tk2dParticleProperty.SortingOrder = currentLayer;
		}
	}

	public tk2dLayers.eComponentType componentType;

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
