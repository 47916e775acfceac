/*
 * Displays a tk2d sprite as a masked progress bar. On first use it builds one sprite collection
 * per texture in the list, parents them and the sprite's own collection under this object, and
 * gives each material the mask shader and mask texture. SetValue clamps the value to 0..1 and
 * writes it to the shown collection's material, while SetInvert writes the invert flag to all of
 * them. While the animation switch is on, a repeating timer cycles the sprite through the built
 * collections and reapplies the stored value. Initial runs once, from Start or from either setter,
 * and OnDestroy stops the timer and destroys the collections and their materials.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 进度条-circle-by-mask
/// </summary>
public class ProgressBar_CircleByMask : MonoBehaviour {
	/// <summary>
	/// Guards Initial so collections are built and the timer started once, even when SetValue or
	/// SetInvert runs before Start.
	/// </summary>
	bool initialSwitch = false;
	//进度值
	public float progressValue=0;
	tk2dBaseSprite baseSprite;
	tk2dSpriteCollectionSize spriteCollectionSize = new tk2dSpriteCollectionSize();
	tk2dSpriteCollectionData defaultSpriteCollectionData;
	/// <summary>
	/// The collection now shown; SetValue writes _Progress to this one's material only, so other
	/// frames keep older values until UpdateAnimation shows them and reapplies the value.
	/// </summary>
	tk2dSpriteCollectionData spriteCollectionData;
	//动画使用TextureList
	public List<Texture> spriteTextures;
	//mask纹理
	public Texture spriteMask;
	//更新时间
	public float updateTime = 0.1f;
	//动画开关
	public bool animationSwitch = true;
	//Collection更新index
	int collectionIndex;
	/// <summary>
	/// Animation frames, one per non-null texture in spriteTextures, kept in list order.
	/// </summary>
	List<tk2dSpriteCollectionData> collectionDatas = new List<tk2dSpriteCollectionData> ();

    public float GetProgressValue()
    {
        return this.progressValue;
    }

	void Start () {
		Initial ();
	}

	void Initial () {
		if (!initialSwitch) {
			initialSwitch = true;

			spriteCollectionSize.pixelsPerMeter = 1;

			//默认从Texture到SpriteCollectionData
			for (int i = 0; i < spriteTextures.Count; i++) {
				spriteCollectionData = Create (spriteCollectionSize, spriteTextures [i], tk2dBaseSprite.Anchor.MiddleCenter);
				// An empty texture slot makes no frame.
				if (spriteCollectionData == null) continue;
				spriteCollectionData.transform.SetParent (transform);
				SetShader (spriteCollectionData);

				collectionDatas.Add (spriteCollectionData);
			}
			// Needs a tk2dBaseSprite on this object; its starting collection becomes the fallback
			// shown at zero progress when animation is off.
			baseSprite = GetComponent<tk2dBaseSprite> ();
			defaultSpriteCollectionData = baseSprite.Collection;
			defaultSpriteCollectionData.transform.SetParent (transform);

			spriteCollectionData = defaultSpriteCollectionData;
			SetShader (spriteCollectionData);

			// The first tick moves past index 0: with 3 frames it shows frame 1, and with 1 frame
			// 1 >= 1 wraps back to 0.
			collectionIndex = 0;

			baseSprite.GetComponent<MeshFilter> ().mesh.RecalculateNormals ();

			// First call after updateTime seconds, then every updateTime; the value is read here
			// once, so later changes to updateTime do not change the rate.
			InvokeRepeating ("UpdateAnimation", updateTime, updateTime);
		}
	}

	void SetShader (tk2dSpriteCollectionData spriteCollectionData) {
		// Only material slot 0 is changed; the shader is loaded by path from a Resources folder.
		spriteCollectionData.materials [0].shader = Resources.Load ("tk2d/Shader/ProgressBar_CircleByMask", typeof(Shader)) as Shader;
		spriteCollectionData.materials [0].SetTexture ("_MaskTex", spriteMask);
	}

	public void SetInvert (bool invertSwitch) {
		if (!initialSwitch) {
			Initial ();
		}

		// The shader reads the flag as a float: 1 inverts, 0 does not.
		float invert = 0;
		if (invertSwitch) {
			invert = 1;
		}
		// Set on every frame and the default collection, so a frame switch keeps it.
		foreach (tk2dSpriteCollectionData collectionData in collectionDatas) {
			collectionData.materials [0].SetFloat ("_Invert", invert);
		}
		defaultSpriteCollectionData.materials [0].SetFloat ("_Invert", invert);
	}

	public void SetValue(float progressValue) {
		if (!initialSwitch) {
			Initial ();
		}
			
		this.progressValue = progressValue;

		if (spriteCollectionData != null) {
			// Out-of-range values are clamped, so -0.2 is stored as 0 and 1.3 as 1. At zero with
			// animation off, the sprite returns to the default collection, since no timer tick
			// would switch frames.
			if (this.progressValue <= 0) {
				this.progressValue = 0;
				if (!animationSwitch) {
					spriteCollectionData = defaultSpriteCollectionData;
					baseSprite.SetSprite (defaultSpriteCollectionData, 0);
				}
			} else if (this.progressValue > 1) {
				this.progressValue = 1;
			}

			spriteCollectionData.materials [0].SetFloat ("_Progress", this.progressValue);
		}
	}

	void UpdateAnimation () {
		// With animation off or no frames the tick does nothing and the current frame stays.
		if (animationSwitch && collectionDatas.Count > 0) {
			collectionIndex++;
			if (collectionIndex >= collectionDatas.Count) {
				collectionIndex = 0;
			}

			spriteCollectionData = collectionDatas [collectionIndex];
			baseSprite.SetSprite (spriteCollectionData, 0);

			// The newly shown frame's material has not received the latest value yet, so it is
			// written again here.
			SetValue(progressValue);
		}
	}

	#region 主方法
	/// <summary>
	/// 根据Texture创建tk2dSpriteCollectionData
	/// </summary>
	/// <param name="texture">Texture.</param>
	/// <param name="anchor">组件内偏移方式.</param>
	tk2dSpriteCollectionData Create(tk2dSpriteCollectionSize spriteCollectionSize, Texture texture, tk2dBaseSprite.Anchor anchor) {
		tk2dSpriteCollectionData spriteCollectionData = null;

		if (texture != null) {
			GameObject go = new GameObject("tk2dSpriteFromTexture - " + texture.name);
			go.transform.localPosition = Vector3.zero;
			go.transform.localRotation = Quaternion.identity;
			go.transform.localScale = Vector3.one;
			// DontSave keeps the generated object out of saved scenes; ForceClear destroys it.
			go.hideFlags = HideFlags.DontSave;

			Vector2 anchorOffset = tk2dSpriteGeomGen.GetAnchorOffset(anchor, texture.width, texture.height);

			// Builds a collection holding a single sprite that covers the whole texture, offset by
			// the chosen anchor.
			spriteCollectionData = tk2dRuntime.SpriteCollectionGenerator.CreateFromTexture(go, texture, spriteCollectionSize, new Vector2(texture.width, texture.height), new string[] {
				"unnamed"
			}, new Rect[] {
				new Rect(0f, 0f, texture.width, texture.height)
			}, null, new Vector2[] {
				anchorOffset
			}, new bool[1]);

			string text = "SpriteFromTexture " + texture.name;
			spriteCollectionData.spriteCollectionName = text;
			spriteCollectionData.spriteDefinitions[0].material.name = text;
			spriteCollectionData.spriteDefinitions[0].material.hideFlags = HideFlags.DontSave | HideFlags.HideInInspector;
		}

		return spriteCollectionData;
	}
	#endregion

	#region 销毁
	/// <summary>
	/// 销毁遗留的对象
	/// </summary>
	public void ForceClear () {
		// Entries are null-checked because Unity objects already destroyed compare equal to null.
		foreach (tk2dSpriteCollectionData collectionData in collectionDatas) {
			if (collectionData != null) {
				ForceClear (collectionData);
			}
		}

		ForceClear (defaultSpriteCollectionData);
	}

	/// <summary>
	/// 销毁遗留的对象
	/// </summary>
	public void ForceClear (tk2dSpriteCollectionData spriteCollectionData) {
		if (spriteCollectionData != null) {
			if (spriteCollectionData.spriteDefinitions[0].material != null) {
				Object.DestroyImmediate (spriteCollectionData.spriteDefinitions[0].material);
			}
			Object.DestroyImmediate (spriteCollectionData.gameObject);
			spriteCollectionData = null;
		}
	}

	void OnDestroy () {
		// The timer is stopped before the collections are destroyed so no tick reaches them
		// afterward.
		CancelInvoke ("UpdateAnimation");

		ForceClear ();
	}
	#endregion
}
