/*
 * Applies an animatable color, and optionally a layer, to a SpineAnimationController on the same
 * object each frame. The controller is looked up again whenever it is missing.
 */
using UnityEngine;

/// <summary>  
/// 通过动画播放Spine动画的颜色和层级的变化  
/// </summary> 
[ExecuteInEditMode]
[AddComponentMenu("2D Toolkit/tk2dSpineIntegrationNativeAnimation")]
public class tk2dSpineIntegrationNativeAnimation : MonoBehaviour {

    private SpineAnimationController animationController;

    public bool layerSwitch;
    public float textLayer;
    public Color spineColor = Color.white;

    void Awake()
    {
        if (animationController == null)
        {
            animationController = GetComponent<SpineAnimationController>();
        }

        
    }

    void Update()
    {
        // Awake may run before the controller exists, especially in edit mode, so Update retries
        // the lookup.
        if (animationController == null)
        {
            animationController = GetComponent<SpineAnimationController>();
        }
        if (animationController != null)
        {
            if (animationController.GetColor() != spineColor)
            {
                animationController.SetColor(spineColor);
            }
            if (layerSwitch)
            {
                // The layer is compared after truncation. For example, 4.6 is treated as 4, so it
                // only rewrites when the integer part changes.
                if (animationController.GetLayer() != (int)textLayer)
                {
                    animationController.SetLayer((int)textLayer);
                }
            }
        }
    }
}
