/*
 * Each frame, picks a sprite from one of several sprite collections and sets the sprite's color,
 * also in edit mode. The x component of collectionAndSpriteIndex selects the collection and the y
 * component selects the sprite id.
 */
using UnityEngine;

/// <summary>  
/// 控制tk2dSprite精灵的特性的变化
/// 效果如下：  
/// 精灵Color变化动画  
/// 精灵序列帧变化
/// </summary>  
[ExecuteInEditMode]
[AddComponentMenu("2D Toolkit/tk2dSpriteIntegrationAnimation")]
public class tk2dSpriteIntegrationAnimation : MonoBehaviour
{
    private tk2dBaseSprite baseSprite;
    public tk2dSpriteCollectionData[] spriteCollectionData;
    public Vector2 collectionAndSpriteIndex;
    public Color spriteColor = Color.white;

    void Awake()
    {
        if (baseSprite == null)
        {
            baseSprite = GetComponent<tk2dBaseSprite>();
        }
    }

    void Update()
    {
        if (baseSprite != null)
        {
            if (spriteCollectionData != null)
            {
                // Both components are truncated. For example, (1.9, 4.2) selects collection 1,
                // sprite 4.
                int index = (int)collectionAndSpriteIndex.x;
                // A negative or too-large index, or a null entry, skips the sprite change, but the
                // color below is still applied.
                if (index >= 0 && index < spriteCollectionData.Length)
                {
                    if (spriteCollectionData[index] != null)
                    {
                        // Called every frame, not only on change.
                        baseSprite.SetSprite(spriteCollectionData[index], (int)collectionAndSpriteIndex.y);
                    }
                }
            }
            baseSprite.color = spriteColor;
        }
    }
}
