using UnityEngine;

/// <summary>
/// 遮罩属性
/// </summary>
public class MaskProperty : MonoBehaviour
{
    /// <summary>
    /// 遮罩背景
    /// </summary>
    private tk2dSlicedSprite spriteMask;
    /// <summary>
    /// 颜色
    /// </summary>
    private Color targetColor;
    
    /// <summary>
    /// 初始化
    /// </summary>
    private void Initial()
    {
        if (spriteMask == null)
        {
            // The sprite is looked up lazily, so every call works even before Awake.
            spriteMask = GetComponent<tk2dSlicedSprite>(); 
        }
    }

    /// <summary>
    /// 设置颜色
    /// </summary>
    /// <param name="maskColor">遮罩颜色</param>
    public void SetColor(Color maskColor)
    {
        Initial();
        spriteMask.color = maskColor;
        spriteMask.color = maskColor;
    }

    /// <summary>
    /// 获取颜色
    /// </summary>
    /// <returns>遮罩颜色</returns>
    public Color GetColor()
    {
        Initial();
        return spriteMask.color;
    }

    /// <summary>
    /// 设置尺寸
    /// </summary>
    /// <param name="dimensionsValue">尺寸值</param>
    public void SetDimensions(Vector2 dimensionsValue)
    {
        Initial();
        spriteMask.dimensions = dimensionsValue;
    }

    /// <summary>
    /// 获取尺寸
    /// </summary>
    /// <returns>尺寸</returns>
    public Vector2 GetDimensions()
    {
        Initial();
        return spriteMask.dimensions;
    }

    /// <summary>
    /// 设置位置
    /// </summary>
    /// <param name="targetPosition">目标位置</param> 
    public void SetPosition(Vector2 targetPosition)
    {
        // The Vector2 sets localPosition with z set to 0.
        transform.localPosition = targetPosition;
    }

    /// <summary>
    /// 设置精灵
    /// </summary>
    /// <param name="spriteName">精灵名</param>
    public void SetSprite(string spriteName)
    {
        Initial();
        spriteMask.SetSprite(spriteName);
        // ForceBuild rebuilds the mesh at once so the new sprite shows this frame.
        spriteMask.ForceBuild();
    }
}
