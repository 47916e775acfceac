/*
 * Loads an icon texture by name into this object's tk2dSpriteFromTexture, builds it into a sprite
 * collection, moves that collection under this object and gives its first material the
 * Photo_Circular shader from Resources. ForceClear, which OnDestroy also calls, destroys that
 * collection's first sprite material and its GameObject at once, and does nothing if Initial never
 * got a collection.
 */
using System;
using UnityEngine;

public class Photo_Circular : MonoBehaviour
{
	public void Initial(string textureName)
	{
		this.spriteTexture = base.GetComponent<tk2dSpriteFromTexture>();
		// Without a built sprite the collection is not this object's own.
		if (!this.SetSprite(this.spriteTexture, textureName))
		{
			return;
		}
		this.baseSprite = base.GetComponent<tk2dBaseSprite>();
		this.spriteCollectionData = this.baseSprite.Collection;
		// Once it is a child of this object, the generated collection is destroyed along with this
		// object's hierarchy.
		this.spriteCollectionData.transform.SetParent(base.transform);
		this.SetShader();
	}

	private bool SetSprite(tk2dSpriteFromTexture spriteTexture, string spriteName)
	{
		Texture icon = ResourcesManager.Instance.GetIcon(spriteName);
		if (spriteTexture != null && icon != null)
		{
			spriteTexture.texture = icon;
			// This scale has to be set before ForceBuild, because the build reads it.
			spriteTexture.spriteCollectionSize.pixelsPerMeter = 1f;
			spriteTexture.ForceBuild();
			return true;
		}
		else
		{
			if (spriteTexture == null)
			{
				Debug.Log("请设置Texture");
			}
			if (icon == null)
			{
				Debug.Log("Sprite不存在，Sprite名称：" + spriteName);
			}
			return false;
		}
	}

	private void SetShader()
	{
		this.spriteCollectionData.materials[0].shader = (Resources.Load("tk2d/Shader/Photo_Circular", typeof(Shader)) as Shader);
	}

	public void ForceClear()
	{
		this.ForceClear(this.spriteCollectionData);
	}

	public void ForceClear(tk2dSpriteCollectionData spriteCollectionData)
	{
		if (spriteCollectionData != null)
		{
			if (spriteCollectionData.spriteDefinitions[0].material != null)
			{
				UnityEngine.Object.DestroyImmediate(spriteCollectionData.spriteDefinitions[0].material);
			}
			UnityEngine.Object.DestroyImmediate(spriteCollectionData.gameObject);
			spriteCollectionData = null;
		}
	}

	private void OnDestroy()
	{
		// If Initial returned early, the field is still null and ForceClear does nothing.
		this.ForceClear();
	}

	private tk2dSpriteFromTexture spriteTexture;

	private tk2dBaseSprite baseSprite;

	private tk2dSpriteCollectionData spriteCollectionData;
}
