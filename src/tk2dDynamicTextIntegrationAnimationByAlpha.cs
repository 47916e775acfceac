/*
 * Drives the forced alpha of a tk2dDynamicText from a 0–255 value. Every frame the value is
 * clamped, scaled to 0–1 and pushed to the text with a rebuild.
 */
using UnityEngine;

/// <summary>  
/// 控制tk2dDynamicText文字的特性的变化  
/// 效果如左下：  
/// 文字透明度变化动画  
/// </summary> 
[AddComponentMenu("2D Toolkit/tk2dDynamicTextIntegrationAnimationByAlpha")]
[ExecuteInEditMode]
public class tk2dDynamicTextIntegrationAnimationByAlpha : MonoBehaviour
{
    private tk2dDynamicText dynamicText;
    public float alphaValue;
    private Animation textAnimation;

    public float AlphaValue
    {
        get
        {
            return alphaValue;
        }
        set
        {
            alphaValue = value;
        }
    }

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
            // Runs unconditionally every frame, so the text is rebuilt even when the alpha is
            // unchanged.
            dynamicText.SetForceAlphaValue(GetAlphaValue());
            dynamicText.ForceUpdate();
        }
    }

    float GetAlphaValue()
    {
        // Clamping writes back into the field, so an out-of-range value is corrected in the
        // inspector too. For example, 300 becomes 255, giving 1.0, and 128 gives about 0.502.
        if (alphaValue < 0)
        {
            alphaValue = 0;
        }
        if (alphaValue > 255)
        {
            alphaValue = 255;
        }
        return alphaValue / 255;
    }

    public Animation GetTextAnimation()
    {
        if (textAnimation == null)
        {
            // The Animation component is fetched once and cached. It stays null if the object has
            // none.
            textAnimation = GetComponent<Animation>();
        }
        return textAnimation;
    }

    public void Reset()
    {
        if (dynamicText != null)
        {
            // Restores full opacity and turns forced alpha off. Unity also calls a method with
            // this name when the component is reset in the inspector.
            dynamicText.SetForceAlphaValue(1);
            dynamicText.SetForceAlphaSwitch(false);
        }
    }
}
