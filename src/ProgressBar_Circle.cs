/*
 * Drives a circular progress bar on a tk2d sprite with the RadialFill_Circle shader. Initial
 * builds a one-sprite collection for each texture in spriteTextures, keeps the sprite's own
 * collection as the default, and then calls UpdateAnimation every updateTime seconds. While
 * animationSwitch is on, each tick moves the sprite to the next frame collection and calls
 * SetValue again. This is needed because _Progress and _Color are written only to the material of
 * whichever collection is current. Each public setter first runs Initial if it has not yet run,
 * and OnDestroy stops the repeating call and destroys every collection.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ProgressBar_Circle : MonoBehaviour
{
	public float GetProgressValue()
	{
		return this.progressValue;
	}

	public Color GetProgressColor()
	{
		return this.progressColor;
	}

	private void Start()
	{
		this.Initial();
	}

	private void Initial()
	{
		// Start and each setter may call this, and the guard keeps frame collections from being
		// built twice.
		if (!this.initialSwitch)
		{
			this.initialSwitch = true;
			// This shared size object is set once, before Create uses it for every frame
			// collection.
			this.spriteCollectionSize.pixelsPerMeter = 1f;
			for (int i = 0; i < this.spriteTextures.Count; i++)
			{
				// The collections are added in list order, and that is the frame order
				// UpdateAnimation steps through.
				this.spriteCollectionData = this.Create(this.spriteCollectionSize, this.spriteTextures[i], tk2dBaseSprite.Anchor.MiddleCenter);
				this.spriteCollectionData.transform.SetParent(base.transform);
				this.SetShader(this.spriteCollectionData);
				this.collectionDatas.Add(this.spriteCollectionData);
			}
			this.baseSprite = base.GetComponent<tk2dBaseSprite>();
			this.defaultSpriteCollectionData = this.baseSprite.Collection;
			this.defaultSpriteCollectionData.transform.SetParent(base.transform);
			// The bar starts on the default collection with collectionIndex 0, so the first tick
			// goes to frame 1. With only one frame it wraps back to frame 0.
			this.spriteCollectionData = this.defaultSpriteCollectionData;
			this.SetShader(this.spriteCollectionData);
			this.collectionIndex = 0;
			this.baseSprite.GetComponent<MeshFilter>().mesh.RecalculateNormals();
			// This applies the color to the default collection's material. A frame gets the color
			// when SetValue runs on it.
			this.SetColor(this.progressColor);
			// The first call comes after updateTime seconds, then it repeats at that interval. For
			// example, with 0.1 it runs at 0.1 s, 0.2 s, and so on.
			base.InvokeRepeating("UpdateAnimation", this.updateTime, this.updateTime);
		}
	}

	private void SetShader(tk2dSpriteCollectionData spriteCollectionData)
	{
		spriteCollectionData.materials[0].shader = (Resources.Load("tk2d/Shader/RadialFill_Circle", typeof(Shader)) as Shader);
	}

	public void SetInvert(bool invertSwitch)
	{
		if (!this.initialSwitch)
		{
			this.Initial();
		}
		// The shader takes invert as a float, 0 or 1.
		float invert = 0f;
		if (invertSwitch)
		{
			invert = 1f;
		}
		// Every animation frame and the default collection get the same _Invert.
		foreach (tk2dSpriteCollectionData collectionData in this.collectionDatas)
		{
			collectionData.materials[0].SetFloat("_Invert", invert);
		}
		this.defaultSpriteCollectionData.materials[0].SetFloat("_Invert", invert);
	}

	public void SetValue(float progressValue)
	{
		if (!this.initialSwitch)
		{
			this.Initial();
		}
		// The value is clamped into [0, 1]: for example, -0.2 is stored as 0 and 1.5 as 1.
		this.progressValue = progressValue;
		if (this.spriteCollectionData != null)
		{
			if (this.progressValue <= 0f)
			{
				this.progressValue = 0f;
				// When progress is zero and animation is off, the sprite goes back to the default
				// collection. When animation is on, it stays on the current frame.
				if (!this.animationSwitch)
				{
					this.spriteCollectionData = this.defaultSpriteCollectionData;
					this.baseSprite.SetSprite(this.defaultSpriteCollectionData, 0);
				}
			}
			else if (this.progressValue > 1f)
			{
				this.progressValue = 1f;
			}
			// Only the current collection receives _Progress, so UpdateAnimation calls this again
			// after every frame switch.
			this.spriteCollectionData.materials[0].SetFloat("_Progress", this.progressValue);
			this.SetColor(this.progressColor);
		}
	}

	private void UpdateAnimation()
	{
		if (this.animationSwitch && this.collectionDatas.Count > 0)
		{
			this.collectionIndex++;
			// The index wraps around. For example, with 3 frames it steps 1, 2, 0, 1 and so on.
			if (this.collectionIndex >= this.collectionDatas.Count)
			{
				this.collectionIndex = 0;
			}
			this.spriteCollectionData = this.collectionDatas[this.collectionIndex];
			this.baseSprite.SetSprite(this.spriteCollectionData, 0);
			this.SetValue(this.progressValue);
		}
	}

	public void SetColor(Color progressColor)
	{
		this.progressColor = progressColor;
		if (!this.initialSwitch)
		{
			this.Initial();
		}
		// Only the current collection's material gets this color.
		this.spriteCollectionData.materials[0].SetColor("_Color", progressColor);
	}

	private tk2dSpriteCollectionData Create(tk2dSpriteCollectionSize spriteCollectionSize, Texture texture, tk2dBaseSprite.Anchor anchor)
	{
		tk2dSpriteCollectionData result = null;
		if (texture != null)
		{
			GameObject gameObject = new GameObject("tk2dSpriteFromTexture - " + texture.name);
			gameObject.transform.localPosition = Vector3.zero;
			gameObject.transform.localRotation = Quaternion.identity;
			gameObject.transform.localScale = Vector3.one;
			// DontSave keeps this runtime object out of saved scenes, and ForceClear destroys it
			// explicitly.
			gameObject.hideFlags = HideFlags.DontSave;
			Vector2 anchorOffset = tk2dSpriteGeomGen.GetAnchorOffset(anchor, texture.width, texture.height);
			// Builds a one-sprite collection whose single region covers the whole texture, from
			// (0, 0) to (width, height), with the MiddleCenter anchor offset.
			result = tk2dRuntime.SpriteCollectionGenerator.CreateFromTexture(gameObject, texture, spriteCollectionSize, new Vector2(texture.width, texture.height), new string[]
			{
				"unnamed"
			}, new Rect[]
			{
				new Rect(0f, 0f, texture.width, texture.height)
			}, null, new Vector2[]
			{
				anchorOffset
			}, new bool[1]);
			string text = "SpriteFromTexture " + texture.name;
			result.spriteCollectionName = text;
			result.spriteDefinitions[0].material.name = text;
			result.spriteDefinitions[0].material.hideFlags = HideFlags.DontSave | HideFlags.HideInInspector;
		}
		return result;
	}

	/// <summary>
	/// Destroys every frame collection first, then the default collection.
	/// </summary>
	public void ForceClear()
	{
		foreach (tk2dSpriteCollectionData collectionData in this.collectionDatas)
		{
			if (collectionData != null)
			{
				this.ForceClear(collectionData);
			}
		}
		this.ForceClear(this.defaultSpriteCollectionData);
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
		base.CancelInvoke("UpdateAnimation");
		this.ForceClear();
	}

	[SerializeField]
	private Color progressColor = Color.white;

	private tk2dSpriteCollectionSize spriteCollectionSize = new tk2dSpriteCollectionSize();

	private bool initialSwitch;

	[SerializeField]
	private float progressValue;

	private tk2dBaseSprite baseSprite;

	private tk2dSpriteCollectionData defaultSpriteCollectionData;

	private tk2dSpriteCollectionData spriteCollectionData;

	public List<Texture> spriteTextures;

	private int collectionIndex;

	private List<tk2dSpriteCollectionData> collectionDatas = new List<tk2dSpriteCollectionData>();

	[SerializeField]
	private float updateTime = 0.1f;

	[SerializeField]
	private bool animationSwitch = true;
}
