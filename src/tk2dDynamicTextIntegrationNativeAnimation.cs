/*
 * Mirrors animatable fields onto a tk2dDynamicText every frame, also in edit mode. The fields are
 * top and bottom gradient colors, outline color and an optional sorting layer. Unlike the
 * switch-based variant, all three colors are always applied. Because they default to white, adding
 * the component to a colored text turns it white.
 */
using UnityEngine;

/// <summary>  
/// 通过动画播放tk2dDynamicText文字的特性的变化  
/// </summary>  
[AddComponentMenu("2D Toolkit/tk2dDynamicTextIntegrationNativeAnimation")]
[ExecuteInEditMode]
public class tk2dDynamicTextIntegrationNativeAnimation : MonoBehaviour
{
    private tk2dDynamicText dynamicText;

    public bool layerSwitch;
    public float textLayer;
    public Color topColor = Color.white;
    public Color bottomColor = Color.white;
    public Color outLineColor = Color.white;

    void Awake()
    {
        if (dynamicText == null)
        {
            dynamicText = GetComponent<tk2dDynamicText>();
        }
    }

    void Update()
    {
        if (dynamicText != null)
        {
            // Each color is compared separately and only a changed one is written and rebuilt.
            if (dynamicText.textProperty.fontColorTop != topColor)
            {
                dynamicText.textProperty.fontColorTop = topColor;
                dynamicText.ForceUpdate();
            }
            if (dynamicText.textProperty.fontColorBottom != bottomColor)
            {
                dynamicText.textProperty.fontColorBottom = bottomColor;
                dynamicText.ForceUpdate();
            }
            if (dynamicText.textProperty.outlineColor != outLineColor)
            {
                dynamicText.textProperty.outlineColor = outLineColor;
                dynamicText.ForceUpdate();
            }
            if (layerSwitch)
            {
                // The float layer is truncated to an int, so a keyed value of 3.9 gives layer 3.
                if (dynamicText.textProperty.orderLayer != (int)textLayer)
                {
                    dynamicText.SetLayer((int)textLayer);
                    dynamicText.ForceUpdate();
                }
            }
        }
    }
}
