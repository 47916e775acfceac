/*
 * Drives a tk2dBaseSprite's sprite id, color and, optionally, sorting order from animatable float
 * and color fields, also in edit mode. Awake seeds the fields from the sprite, so the component
 * changes nothing until a field is edited or animated. Update then pushes any field that differs.
 * The SetLayer and SetSprite helpers update the fields so later Updates keep the new values
 * instead of reverting them.
 */
using UnityEngine;

/// <summary>  
/// 通过动画播放tk2dSprite精灵的特性的变化  
/// </summary>  
[AddComponentMenu("2D Toolkit/tk2dSpriteIntegrationNativeAnimation")]
[ExecuteInEditMode]
public class tk2dSpriteIntegrationNativeAnimation : MonoBehaviour
{
    private tk2dBaseSprite baseSprite;

    public float spriteId;
    public bool layerSwitch;
    public float spriteLayer;
    public Color spriteColor = Color.white;

    void Awake()
    {
        // The fields are read without a null check, so Awake needs a tk2dBaseSprite on the same
        // object.
        baseSprite = GetComponent<tk2dBaseSprite>();
        spriteId = baseSprite.spriteId;
        spriteColor = baseSprite.color;
        spriteLayer = baseSprite.SortingOrder;
    }

    void Update()
    {
        if (GetBaseSprite() != null)
        {
            // Compared after truncation. For example, a keyed 7.8 shows sprite 7.
            if (GetBaseSprite().spriteId != (int)spriteId)
            {
                GetBaseSprite().SetSprite((int)spriteId);
            }
            if (GetBaseSprite().color != spriteColor)
            {
                GetBaseSprite().color = spriteColor;
            }
            if (layerSwitch)
            {
                if (GetBaseSprite().SortingOrder != (int)spriteLayer)
                {
                    GetBaseSprite().SortingOrder = (int)spriteLayer;
                }
            }
        }
    }

    /// <summary>
    /// Re-fetches the sprite when the cache is empty.
    /// </summary>
    tk2dBaseSprite GetBaseSprite()
    {
        if (baseSprite == null)
        {
            baseSprite = GetComponent<tk2dBaseSprite>();
        }
        return baseSprite;
    }

    public void SetLayer(int spriteLayer)
    {
        // Only the field changes, and the layer reaches the sprite on the next Update when
        // layerSwitch is on.
        this.spriteLayer = spriteLayer;
    }

    public void SetLayer(float spriteLayer)
    {
        this.spriteLayer = spriteLayer;
    }

    public void SetSprite(int spriteId)
    {
        // Applied on the next Update, not immediately.
        this.spriteId = spriteId;
    }

    public void SetSprite(int spriteId, bool buildSwitch)
    {
        this.spriteId = spriteId;
        if (buildSwitch)
        {
            // When buildSwitch is true, the sprite is applied and rebuilt now, instead of waiting
            // a frame.
            GetBaseSprite().SetSprite(spriteId);
            GetBaseSprite().ForceBuild();
        }
    }

    public void SetSprite(string spriteName)
    {
        // The name is resolved to an id so the next Update sees a matching spriteId and does not
        // switch back.
        this.spriteId = GetBaseSprite().GetSpriteIdByName(spriteName);
        GetBaseSprite().SetSprite(spriteName);
        GetBaseSprite().ForceBuild();
    }

    public void SetSprite(string spriteName, bool buildSwitch)
    {
        this.spriteId = GetBaseSprite().GetSpriteIdByName(spriteName);
        if (buildSwitch)
        {
            GetBaseSprite().SetSprite(spriteName);
            GetBaseSprite().ForceBuild();
        }
    }

    public void ForceBuild()
    {
        GetBaseSprite().ForceBuild();
    }

    public Vector2 GetSize()
    {
        if (GetBaseSprite() != null)
        {
            // Bounds size converted to Vector2, dropping z. Vector2.zero is returned when no
            // sprite is found.
            return GetBaseSprite().GetBounds().size;
        }
        return Vector2.zero;
    }
}
