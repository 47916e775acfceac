/*
 * Applies an animatable color, and optionally a sorting order, to a tk2dTextMesh each frame, also
 * in edit mode, writing only on change.
 */
using UnityEngine;

/// <summary>  
/// 通过动画播放tk2dTextMesh文字的特性的变化  
/// </summary> 
[AddComponentMenu("2D Toolkit/tk2dTextIntegrationNativeAnimation")]
[ExecuteInEditMode]
public class tk2dTextIntegrationNativeAnimation : MonoBehaviour
{
    private tk2dTextMesh textMesh;

    public bool layerSwitch;
    public float textLayer;
    public Color textColor = Color.white;

    void Awake()
    {
        if (textMesh == null)
        {
            textMesh = GetComponent<tk2dTextMesh>();
        }
    }

    void Update()
    {
        if (textMesh != null)
        {
            if (textMesh.color != textColor)
            {
                textMesh.color = textColor;
            }
            if (layerSwitch)
            {
                // Float layer truncated, so 1.5 means sorting order 1.
                if (textMesh.SortingOrder != (int)textLayer)
                {
                    textMesh.SortingOrder = (int)textLayer;
                }
            }
        }
    }
}
