// Stand-in for the 2D Toolkit plug-in (tk2d): sprites, text meshes and UI controls keep the state
// that callers read back and draw nothing. A sprite collection holds no art: a sprite name it
// has not seen gets a blank definition, so names and ids stay consistent.
using System;
using System.Collections.Generic;
using UnityEngine;

public class tk2dSpriteDefinition
{
	public string name;
	public Material material = new Material ();
	public Vector3[] boundsData = { Vector3.zero, Vector3.one };
	public Vector2 texelSize = Vector2.one;
}

public class tk2dSpriteCollectionData : MonoBehaviour
{
	public string spriteCollectionName;
	public Material[] materials = { new Material () };
	public tk2dSpriteDefinition[] spriteDefinitions = { new tk2dSpriteDefinition { name = "blank" } };

	public int GetSpriteIdByName (string name) {
		int id = Array.FindIndex (spriteDefinitions, d => d.name == name);
		if (id < 0) {
			id = spriteDefinitions.Length;
			Array.Resize (ref spriteDefinitions, id + 1);
			spriteDefinitions[id] = new tk2dSpriteDefinition { name = name, material = materials[0] };
		}
		return id;
	}
}

public class tk2dSpriteCollectionSize
{
	public float pixelsPerMeter = 100f;
}

public class tk2dBaseSprite : MonoBehaviour
{
	public enum Anchor { LowerLeft, LowerCenter, LowerRight, MiddleLeft, MiddleCenter, MiddleRight, UpperLeft, UpperCenter, UpperRight }

	[SerializeField]
	private tk2dSpriteCollectionData collection;

	[SerializeField]
	private int _spriteId;

	[field: SerializeField]
	public Color color { get; set; } = Color.white;

	[field: SerializeField]
	public int SortingOrder { get; set; }

	public tk2dSpriteCollectionData Collection { get { return collection; } set { collection = value; } }

	public int spriteId { get { return _spriteId; } set { _spriteId = value; } }

	public tk2dSpriteDefinition CurrentSprite {
		get { return _spriteId < collection.spriteDefinitions.Length ? collection.spriteDefinitions[_spriteId] : null; }
	}

	public int GetSpriteIdByName (string name) { return collection.GetSpriteIdByName (name); }

	/// <summary>
	/// Always true in this stub, because an unknown name gets a new blank definition; in tk2d it
	/// returns false when the collection has no sprite of that name.
	/// </summary>
	public bool SetSprite (string spriteName) {
		spriteId = GetSpriteIdByName (spriteName);
		return true;
	}

	public void SetSprite (int newSpriteId) { spriteId = newSpriteId; }

	public void SetSprite (tk2dSpriteCollectionData newCollection, int newSpriteId) {
		collection = newCollection;
		spriteId = newSpriteId;
	}

	public Bounds GetBounds () {
		tk2dSpriteDefinition definition = CurrentSprite;
		return definition == null ? new Bounds () : new Bounds (definition.boundsData[0], definition.boundsData[1]);
	}

	/// <summary>
	/// Empty in this stub, so no mesh is built; in tk2d this rebuilds the sprite's geometry at
	/// once.
	/// </summary>
	public void ForceBuild () { }
}

public class tk2dSprite : tk2dBaseSprite { }

public class tk2dSlicedSprite : tk2dBaseSprite
{
	[field: SerializeField]
	public Vector2 dimensions { get; set; } = new Vector2 (50, 50);
	public float borderLeft = 0.2f;
	public float borderRight = 0.2f;
	public float borderTop = 0.2f;
	public float borderBottom = 0.2f;
}

public class tk2dClippedSprite : tk2dBaseSprite
{
	[field: SerializeField]
	public Vector2 clipTopRight { get; set; } = Vector2.one;
}

public class tk2dTextMesh : MonoBehaviour
{
	[field: SerializeField]
	public string text { get; set; } = string.Empty;

	[field: SerializeField]
	public Color color { get; set; } = Color.white;

	[field: SerializeField]
	public int SortingOrder { get; set; }

	public void ForceBuild () { }
}

public class tk2dSpriteFromTexture : MonoBehaviour
{
	public Texture texture;
	public tk2dSpriteCollectionSize spriteCollectionSize = new tk2dSpriteCollectionSize ();

	public void ForceBuild () { }
}

public static class tk2dSpriteGeomGen
{
	/// <summary>The offset that puts the anchor point of a width x height sprite at its origin.</summary>
	public static Vector2 GetAnchorOffset (tk2dBaseSprite.Anchor anchor, float width, float height) {
		int column = (int)anchor % 3;
		int row = (int)anchor / 3;
		return new Vector2 (-width * column / 2f, -height * row / 2f);
	}
}

namespace tk2dRuntime
{
	public static class SpriteCollectionGenerator
	{
		/// <summary>A collection on parent with one definition per named region of the texture.</summary>
		public static tk2dSpriteCollectionData CreateFromTexture (GameObject parent, Texture texture, tk2dSpriteCollectionSize size, Vector2 textureDimensions,
			string[] names, Rect[] regions, Rect[] trimRects, Vector2[] anchors, bool[] rotated) {
			tk2dSpriteCollectionData data = parent.AddComponent<tk2dSpriteCollectionData> ();
			data.materials = new[] { new Material () };
			data.spriteDefinitions = new tk2dSpriteDefinition[names.Length];
			for (int i = 0; i < names.Length; i++) {
				data.spriteDefinitions[i] = new tk2dSpriteDefinition {
					name = names[i],
					material = data.materials[0],
					boundsData = new[] { Vector3.zero, new Vector3 (regions[i].width / size.pixelsPerMeter, regions[i].height / size.pixelsPerMeter, 0) }
				};
			}
			return data;
		}
	}
}

/// <summary>A touchable item with its press events.</summary>
public class tk2dUIItem : MonoBehaviour
{
	/// <summary>
	/// Nothing in this stub raises these events, and a C# event can only be raised inside its own
	/// class, so no press ever reaches a listener; tk2d raises them from touch and mouse input.
	/// </summary>
	public event Action OnDown;
	public event Action OnUp;
	public event Action OnClick;
	public event Action OnRelease;
}

public class tk2dUIBaseItemControl : MonoBehaviour
{
	public tk2dUIItem uiItem;
}

public class tk2dUIProgressBar : MonoBehaviour
{
	[SerializeField]
	float value;

	public float Value { get { return value; } set { this.value = Mathf.Clamp01 (value); } }
}

public class tk2dUIScrollbar : MonoBehaviour
{
	[SerializeField]
	float value;

	public float Value { get { return value; } set { this.value = Mathf.Clamp01 (value); } }
}

public class tk2dUIScrollableArea : MonoBehaviour
{
	[SerializeField]
	float value;

	public GameObject contentContainer;

	[field: SerializeField]
	public float ContentLength { get; set; }

	[field: SerializeField]
	public float VisibleAreaLength { get; set; } = 1f;

	public event Action<tk2dUIScrollableArea> OnScroll;

	/// <summary>The project's addition: raised when a scroll comes to rest.</summary>
	public event Action OnMoveFinish;

	public float Value {
		get { return value; }
		set {
			float clamped = Mathf.Clamp01 (value);
			if (clamped != this.value) {
				this.value = clamped;
				OnScroll?.Invoke (this);
				OnMoveFinish?.Invoke ();
			}
		}
	}

	/// <summary>The project's addition: the content back at the top.</summary>
	public void ResetContentContainer () {
		value = 0f;
		contentContainer.transform.localPosition = Vector3.zero;
	}
}

public class tk2dUILayout : MonoBehaviour { }

public class tk2dUIManager : MonoBehaviour { }

public class tk2dCamera : MonoBehaviour
{
	public Camera ScreenCamera { get { return GetComponent<Camera> () ?? gameObject.AddComponent<Camera> (); } }
}
