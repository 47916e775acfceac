/*
 * Holds inspector-assigned references for a role's display object: its Spine animation controller,
 * its native Spine animation, its shadow object and the shadow's sprite animation. The getters
 * only return those references, and GetContext returns this component's own GameObject.
 */
using UnityEngine;

public class RoleInfo : MonoBehaviour {
    [SerializeField]
    SpineAnimationController animationController;
    [SerializeField]
    tk2dSpineIntegrationNativeAnimation spineIntegrationNativeAnimation;
    [SerializeField]
    GameObject roleShdow;
    [SerializeField]
    tk2dSpriteIntegrationNativeAnimation shdowSpriteIntegrationNativeAnimation;

    public SpineAnimationController GetAnimationController() {
        return animationController;
    }

    public tk2dSpineIntegrationNativeAnimation GetSpineIntegrationNativeAnimation() {
        return spineIntegrationNativeAnimation;
    }

    public GameObject GetRoleShdow() {
        return roleShdow;
    }

    public tk2dSpriteIntegrationNativeAnimation GetSpriteIntegrationNativeAnimation() {
        return shdowSpriteIntegrationNativeAnimation;
    }

    public GameObject GetContext() {
        return gameObject;
    }
}
