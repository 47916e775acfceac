/*
 * Copies inspector colors and a layer onto a tk2dDynamicText on the same object every frame, also
 * in edit mode. Each property is written, and the text rebuilt, only when it differs from the
 * text's current value. Gradient mode and plain color mode exclude each other, while outline and
 * layer each have their own switch.
 */
using UnityEngine;

/// <summary>  
/// 控制tk2dDynamicText文字的特性的变化  
/// 效果如下：  
/// 文字Color变化动画  
/// 文字Color变化动画 - 带描边  
/// 文字Color变化动画 - 带渐变  
/// </summary> 
[ExecuteInEditMode]
public class tk2dDynamicTextIntegrationAnimation : MonoBehaviour
{
    private tk2dDynamicText dynamicText;

    //颜色值类型  
    public enum eColorValueType
    {
        R,
        G,
        B,
        A,
        RGBA,
    }

    public eColorValueType colorValueType;
    public bool gradientSwitch;
    public Color topColor;
    public Color bottomColor;
    public bool outlineSwitch;
    public Color outLineColor;
    public bool layerSwitch;
    public Color textColor = Color.white;
    public float textLayer;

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
            // With the gradient off, the single textColor is used. With it on, only the top and
            // bottom colors are driven and textColor is ignored.
            if (!gradientSwitch)
            {
                if (dynamicText.GetColor() != textColor)
                {
                    dynamicText.TextColor = textColor;
                }
            }
            else
            {
                if (dynamicText.textProperty.fontColorTop != topColor)
                {
                    dynamicText.textProperty.fontColorTop = topColor;
                    // Each changed property triggers its own ForceUpdate, so a frame that changes
                    // both gradient colors rebuilds twice.
                    dynamicText.ForceUpdate();
                }
                if (dynamicText.textProperty.fontColorBottom != bottomColor)
                {
                    dynamicText.textProperty.fontColorBottom = bottomColor;
                    dynamicText.ForceUpdate();
                }
            }
            // When outlineSwitch is off, the outline color is left as the text already has it, not
            // cleared.
            if (outlineSwitch)
            {
                if (dynamicText.textProperty.outlineColor != outLineColor)
                {
                    dynamicText.textProperty.outlineColor = outLineColor;
                    dynamicText.ForceUpdate();
                }
            }
            if (layerSwitch)
            {
                // The float layer is truncated toward zero, so 2.7 becomes layer 2 and -0.5
                // becomes 0.
                if (dynamicText.textProperty.orderLayer != (int)textLayer)
                {
                    dynamicText.SetLayer((int)textLayer);
                    dynamicText.ForceUpdate();
                }
            }
        }
    }
}
