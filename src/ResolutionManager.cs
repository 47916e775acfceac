/*
 * Static helpers that convert screen pixels into a 1920x1080 reference space. InitialResolution
 * runs once, on the first getter call, and caches the screen size and the reference-to-screen
 * ratio, so later changes to the screen size are not picked up.
 */
using UnityEngine;

public class ResolutionManager : MonoBehaviour {

    static bool initialSwitch = false;
    static Vector2 defultResolution;
    static Vector2 currentResolution;
    static Vector2 resolutionProportion;

    /// <summary>
    /// Setters do not recompute the ratio, and a value set before any getter is overwritten when
    /// the first getter runs InitialResolution.
    /// </summary>
    public static void SetDefultResolution(Vector2 tResolution) {
        defultResolution = tResolution;
    }

    public static Vector2 GetDefultResolution() {
        InitialResolution();
        return defultResolution;
    }

    public static void SetCurrentResolution(Vector2 tResolution) {
        currentResolution = tResolution;
    }

    public static Vector2 GetCurrentResolution() {
        InitialResolution();
        return currentResolution;
    }

    public static void SetResolutionProportion(Vector2 tProportion) {
        resolutionProportion = tProportion;
    }

    public static Vector2 GetResolutionProportion() {
        InitialResolution();
        return resolutionProportion;
    }

    public static void InitialResolution() {
        if (!initialSwitch) {
            initialSwitch = true;
            defultResolution = new Vector2(1920, 1080);
            currentResolution = new Vector2(Screen.width, Screen.height);
            // Example: on a 960x540 screen the ratio is (2, 2).
            resolutionProportion = new Vector2(defultResolution.x / currentResolution.x, defultResolution.y / currentResolution.y);
        }
    }

    public static Vector3 GetMousePosition() {
        InitialResolution();
        // Scales the pointer to reference units and moves the origin to the screen center: on
        // 960x540, a pointer at (480, 270) becomes (0, 0).
        return new Vector3(Input.mousePosition.x * resolutionProportion.x - GetResolution().x / 2, Input.mousePosition.y * resolutionProportion.y - GetResolution().y / 2,  Input.mousePosition.z);
    }

    public static Vector2 GetResolution() {
        InitialResolution();
        return new Vector2(Screen.width * resolutionProportion.x, Screen.height * resolutionProportion.y);
    }

    /// <summary>
    /// Scales both axes by the height ratio so the aspect ratio is kept; GetResolutionByWidth uses
    /// the width ratio instead.
    /// </summary>
    public static Vector2 GetResolutionByHeight() {
        InitialResolution();
        return new Vector2(Screen.width * resolutionProportion.y, Screen.height * resolutionProportion.y);
    }

    public static Vector2 GetResolutionByWidth() {
        InitialResolution();
        return new Vector2(Screen.width * resolutionProportion.x, Screen.height * resolutionProportion.x);
    }

}
