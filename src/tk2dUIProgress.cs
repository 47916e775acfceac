/*
 * Drives a progress bar by mapping a 0–1 value onto one sprite object. It can scale the object's
 * transform, set a clipped sprite's top-right clip corner, or resize a sliced sprite between a
 * border-only size and its starting size. Start pushes the serialized value through SetValue,
 * which clamps it and, only while playing, dispatches on sprite type and axis. The lazy getters
 * cache their component whenever the cached reference is null, and each time they do, they force
 * the sign of the scale on the progress axis to match the invert switch. A value of exactly 1
 * raises the completion event and optional message once, until the value drops below 1.
 */
using UnityEngine;

[AddComponentMenu("2D Toolkit/UI/tk2dUIProgress")]
public class tk2dUIProgress : MonoBehaviour 
{
    public enum eSpriteType 
    {
        transformSprite = 0,
        tk2dClippedSprite = 1,
        tk2dSlicedSprite = 2,
    }
    [SerializeField]
    private eSpriteType spriteType;
    [SerializeField]
    private GameObject progressSprite;
    private Transform transformSprite;
    private tk2dClippedSprite clippedSprite;
    private tk2dSlicedSprite slicedSprite;

    public enum eProgressType
    {
        Horizonial  = 0,
        Vertical    = 1,
    }
    [SerializeField]
    private eProgressType progressType;

    [SerializeField]
    private bool invertSwitch;

    /// <summary>
    /// Set to true after the first attempt even when no sliced sprite is found, so the full and
    /// empty sizes are captured only once and later resizing by this script never overwrites them.
    /// </summary>
    private bool initializedSlicedSpriteDimensions;
    /// <summary>
    /// Size at value 0: only the two borders along the progress axis, with the full size kept on
    /// the other axis.
    /// </summary>
    private Vector2 emptySlicedSpriteDimensions = Vector2.zero;
    private Vector2 fullSlicedSpriteDimensions  = Vector2.zero;
    private Vector2 currentDimensions           = Vector2.zero;

    [SerializeField]
    private float percentValue;

    // send message target when the progress is complete
    [SerializeField]
	private string SendMessageOnProgressCompleteMethodName = string.Empty;
    [SerializeField]
    private GameObject sendMessageTarget;
    
    public event System.Action OnProgressComplete;
    // record if it complete in order to avoid to invoke event for per 
    private bool isProgressComplete = false;

    #region MonoBehaviour

    void Start() {
        Initial();
    }
    /// <summary>
    /// Runs for every sprite type, so GetSlicedSprite and thus InitialInvert run here even for
    /// transform or clipped bars.
    /// </summary>
    void Initial() 
    {
        // get sliced sprite object information
        InitializeSlicedSpriteDimensions();
        // input init percent value
        SetValue(percentValue);
    }

    #endregion

    #region Inner Method

    private Transform GetTransformSprite() 
    {
        if (transformSprite == null) {
            transformSprite = progressSprite.transform;
            InitialInvert();
        }

        return transformSprite;
    }
    private tk2dClippedSprite GetClippedSprite() 
    {
        if (clippedSprite == null) {
            clippedSprite = progressSprite.GetComponent<tk2dClippedSprite>();
            InitialInvert();
        }

        return clippedSprite;
    }
    private tk2dSlicedSprite GetSlicedSprite() 
    {
        if (slicedSprite == null) {
            slicedSprite = progressSprite.GetComponent<tk2dSlicedSprite>();
            InitialInvert();
        }

        return slicedSprite;
    }
    /// <summary>
    /// Keeps the magnitude of the scale on the progress axis and sets only its sign: positive
    /// normally, negative when inverted; other axes are untouched.
    /// </summary>
    private void InitialInvert() 
    {
        if (progressType == eProgressType.Vertical) {
            if (!invertSwitch) {
                progressSprite.transform.localScale = new Vector3(progressSprite.transform.localScale.x, Mathf.Abs(progressSprite.transform.localScale.y), progressSprite.transform.localScale.z);
            } else {
                progressSprite.transform.localScale = new Vector3(progressSprite.transform.localScale.x, -Mathf.Abs(progressSprite.transform.localScale.y), progressSprite.transform.localScale.z);
            }
        } else if (progressType == eProgressType.Horizonial) {
            if (!invertSwitch) {
                progressSprite.transform.localScale = new Vector3(Mathf.Abs(progressSprite.transform.localScale.x), progressSprite.transform.localScale.y, progressSprite.transform.localScale.z);
            } else {
                progressSprite.transform.localScale = new Vector3(-Mathf.Abs(progressSprite.transform.localScale.x), progressSprite.transform.localScale.y, progressSprite.transform.localScale.z);
            }
        }
    }

    #endregion

    #region Get & Set

    public float GetValue() 
    {
        return percentValue;
    }
    public void SetValue(float targetValue) 
    {
        // For example, 1.3 is stored as 1 and -0.2 as 0; outside play mode the value is only
        // stored and nothing visual or event-related happens.
        percentValue = Mathf.Clamp(targetValue, 0f, 1f);
        if (Application.isPlaying) 
        {
            if (spriteType == eSpriteType.transformSprite) 
            {
                UpdateProgressByTransformSprite();
            } 
            else if (spriteType == eSpriteType.tk2dClippedSprite) 
            {
                UpdateProgressByClippedSprite();
            } 
            else if (spriteType == eSpriteType.tk2dSlicedSprite) 
            {
                UpdateProgressBySlicedSprite();
            }

            // Complete event
            if (!isProgressComplete && percentValue == 1.0f) {
                isProgressComplete = true;
                if (OnProgressComplete != null) {
                    OnProgressComplete();
                }
                if (sendMessageTarget != null && SendMessageOnProgressCompleteMethodName.Length > 0) {
                    // RequireReceiver makes Unity log an error if the target has no matching
                    // method; this component is passed as the argument.
                    sendMessageTarget.SendMessage(SendMessageOnProgressCompleteMethodName, this, SendMessageOptions.RequireReceiver);
                }
            } else if (isProgressComplete && percentValue < 1.0f) {
                isProgressComplete = false;
            }
        }
    }
    private void UpdateProgressByTransformSprite() 
    {
        if (progressType == eProgressType.Horizonial) {
            // Replaces the axis scale with the value itself, discarding any earlier magnitude, so
            // 0.5 gives 0.5, or -0.5 when inverted.
            GetTransformSprite().localScale
                = new Vector3(invertSwitch ? -GetValue() : GetValue(), GetTransformSprite().localScale.y, GetTransformSprite().localScale.z);
        } else if (progressType == eProgressType.Vertical) {
            GetTransformSprite().localScale
                = new Vector3(GetTransformSprite().localScale.x, invertSwitch ? -GetValue() : GetValue(), GetTransformSprite().localScale.z);
        }
    }
    private void UpdateProgressByClippedSprite() 
    {
        if (progressType == eProgressType.Horizonial) {
            // For example, 0.25 on a horizontal bar gives a clip corner of (0.25, 1).
            GetClippedSprite().clipTopRight = new Vector2(GetValue(), 1.0f);
        } else if (progressType == eProgressType.Vertical) {
            GetClippedSprite().clipTopRight = new Vector2(1.0f, GetValue());
        }
    }
    private void UpdateProgressBySlicedSprite() 
    {
        // Ensures the full size is recorded before the first resize below shrinks the sprite.
        InitializeSlicedSpriteDimensions();
        if (progressType == eProgressType.Horizonial) {
            // Interpolates between the empty and full widths, so an empty width of 20, a full
            // width of 200 and a value of 0.5 give 110.
            float tl = Mathf.Lerp(emptySlicedSpriteDimensions.x, fullSlicedSpriteDimensions.x, GetValue());
            currentDimensions.Set(tl, fullSlicedSpriteDimensions.y);
        } else if (progressType == eProgressType.Vertical) {
            float tl = Mathf.Lerp(emptySlicedSpriteDimensions.y, fullSlicedSpriteDimensions.y, GetValue());
            currentDimensions.Set(fullSlicedSpriteDimensions.x, tl);
        }
        // set dimensions for component
        GetSlicedSprite().dimensions = currentDimensions;
    }
    
    private void InitializeSlicedSpriteDimensions() 
    {
        if (!initializedSlicedSpriteDimensions) 
        {
            if (GetSlicedSprite() != null) 
            {
                // some of information in sliced sprite object

                tk2dSpriteDefinition si = GetSlicedSprite().CurrentSprite;
                Vector3 boundScele = si.boundsData[1];

                // The full size is whatever the sprite measures on the first call, so it must be
                // at its full size at that point.
                fullSlicedSpriteDimensions = GetSlicedSprite().dimensions;
                if (progressType == eProgressType.Horizonial) {
                    // The summed left and right border values are scaled by the bounds and divided
                    // by the texel size; borders of 0.1 and 0.1, a bounds x of 2 and a texel x of
                    // 0.01 give 40.
                    emptySlicedSpriteDimensions.Set((GetSlicedSprite().borderLeft + GetSlicedSprite().borderRight) * boundScele.x / si.texelSize.x, fullSlicedSpriteDimensions.y);
                } else if (progressType == eProgressType.Vertical) {
                    emptySlicedSpriteDimensions.Set(fullSlicedSpriteDimensions.x, (GetSlicedSprite().borderBottom + GetSlicedSprite().borderTop) * boundScele.y / si.texelSize.y);
                }
            }
            // record this action has done once
            initializedSlicedSpriteDimensions = true;
        }
    }

    #endregion
}
