/*
 * Shows a named icon on a tk2d sprite through a mask shader. Initial fetches the texture from
 * ResourcesManager, rebuilds the tk2dSpriteFromTexture with it, moves the resulting collection
 * under this object, loads the SkillMask shader and binds maskTexture to _Mask. The public
 * SetTexture swaps the mask later, and ForceClear, also run on destroy, removes the collection's
 * material and object. Initial must run before SetTexture, since it sets spriteCollectionData.
 */
using UnityEngine;

public class SkillMask : MonoBehaviour {
	tk2dSpriteFromTexture spriteTexture;
	tk2dBaseSprite baseSprite;
	tk2dSpriteCollectionData spriteCollectionData;
	public Texture maskTexture;

	public void Initial (string textureName) {
		spriteTexture = GetComponent<tk2dSpriteFromTexture> ();
		SetSprite (spriteTexture, textureName);

		baseSprite = GetComponent<tk2dBaseSprite> ();
		spriteCollectionData = baseSprite.Collection;
		spriteCollectionData.transform.SetParent (transform);

		SetShader ();
		SetTexture ();
	}

	void SetSprite (tk2dSpriteFromTexture spriteTexture, string spriteName) {
		Texture spriteTexture_new = ResourcesManager.Instance.GetIcon (spriteName);

		// If either is missing the sprite is not rebuilt, and Initial continues with whatever
		// collection the sprite already has.
		if (spriteTexture != null && spriteTexture_new != null) {
			spriteTexture.texture = spriteTexture_new;
			spriteTexture.spriteCollectionSize.pixelsPerMeter = 1f;
			spriteTexture.ForceBuild ();
		} else {
			if (spriteTexture == null) {
				Debug.Log ("请设置Texture");
			}

			if (spriteTexture_new == null) {
				Debug.Log ("Sprite不存在，Sprite名称：" + spriteName);
			}
		}
	}

	void SetShader () {
		spriteCollectionData.materials [0].shader = Resources.Load ("tk2d/Shader/SkillMask", typeof(Shader)) as Shader;
	}

	void SetTexture () {
		spriteCollectionData.materials [0].SetTexture ("_Mask", maskTexture);
	}

	public void SetTexture (Texture maskTexture) {
		spriteCollectionData.materials [0].SetTexture ("_Mask", maskTexture);
	}

	#region 销毁
	/// <summary>
	/// 销毁遗留的对象
	/// </summary>
	public void ForceClear () {
		ForceClear (spriteCollectionData);
	}

	/// <summary>
	/// 销毁遗留的对象
	/// </summary>
	public void ForceClear (tk2dSpriteCollectionData spriteCollectionData) {
		if (spriteCollectionData != null) {
			if (spriteCollectionData.spriteDefinitions [0].material != null) {
				Object.DestroyImmediate (spriteCollectionData.spriteDefinitions [0].material);
			}

			Object.DestroyImmediate (spriteCollectionData.gameObject);
			spriteCollectionData = null;
		}
	}

	void OnDestroy () {
		ForceClear ();
	}
	#endregion
}
