/*
 * Wraps either a legacy Animation or an Animator on the same GameObject, chosen by the serialized
 * animationType, behind one play, pause, resume and speed interface. Components are looked up
 * lazily and cached on first use. Callers register state and event callbacks per animation name
 * through Play. InvokeState and InvokeEvent later run the list stored under the most recently
 * played name. The two property objects are reused for every dispatch, so callbacks get the same
 * instance each time and must copy any values they want to keep.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class AnimationController : MonoBehaviour {
    /// <summary>
    /// Chooses which component the controller drives; every public method branches on it.
    /// </summary>
    public enum AnimationType {
        Animator,
        Animation,       
        
    }
    [SerializeField]
    AnimationType animationType;
    /// <summary>
    /// Cached by GetCurrentAnimator and null until the first Animator-path call.
    /// </summary>
    UnityEngine.Animator currentAnimator;
    UnityEngine.Animation currentAnimation;

    /// <summary>
    /// Speed used by Stop and Pause; it is private and not assigned in this class, so it keeps the
    /// float default of 0, which freezes playback.
    /// </summary>
    float minSpeed;
    /// <summary>
    /// Name from the last successful Play; the Animation paths of Stop, Pause and Resume index the
    /// clip by it, and callback dispatch looks up lists by it.
    /// </summary>
    string animationName;

    /// <summary>
    /// Callback lists keyed by animation name; entries persist across Play calls until Reset.
    /// </summary>
    Dictionary<string, List<Action<AnimationStateProperty>>> stateCallbacks = new Dictionary<string, List<Action<AnimationStateProperty>>>();
    Dictionary<string, List<Action<AnimationEventProperty>>> eventCallbacks = new Dictionary<string, List<Action<AnimationEventProperty>>>();
    AnimationStateProperty stateProperty = new AnimationStateProperty();
    AnimationEventProperty eventProperty = new AnimationEventProperty();
    
    /// <summary>
    /// Speed applied by Play and Resume; changing it does not touch a clip that is already running.
    /// </summary>
    float currentSpeed = 1;
    float maxSpeed = 1;

    /// <summary>
    /// Runs when a component is first looked up, so SetSpeed(2) before the first Play is lost: Play
    /// fetches the component, this resets currentSpeed to 1, and then 1 is applied.
    /// </summary>
    void Initial() {
        currentSpeed = maxSpeed;
        
    }

    /// <summary>
    /// 播放动画
    /// </summary>
    /// <param name="animationName">动画名称</param>
    public void Play(string animationName) {
        // A null or empty name only logs an error, and the previous animationName is kept.
        if (!string.IsNullOrEmpty(animationName)) {
            this.animationName = animationName;

            if (animationType == AnimationType.Animator) {
                // Layer 0 at normalized time 0, so the state restarts from its beginning even if
                // it is already playing.
                GetCurrentAnimator().Play(animationName, 0, 0); ;
                GetCurrentAnimator().speed = currentSpeed;
            }
            else {
                GetCurrentAnimation().Play(animationName);
                // The speed is set on the named clip's AnimationState, so it applies to that clip
                // only.
                GetCurrentAnimation()[animationName].speed = currentSpeed;
            }

        }
        else {
            Debug.LogError("动画名称为空！");
        }
    }

    public void Play(string animationName, Action<AnimationStateProperty> stateCallback) {
        Play(animationName, stateCallback, null);
    }

    public void Play(string animationName, Action<AnimationEventProperty> eventCallback) {
        Play(animationName, null, eventCallback);
    }

    /// <summary>
    /// Plays first, then registers; with an empty name nothing is registered, and a null callback
    /// is skipped, which is how the two-argument overloads pass only one kind.
    /// </summary>
    public void Play(string animationName, Action<AnimationStateProperty> stateCallback, Action<AnimationEventProperty> eventCallback) {
        Play(animationName);
        RegisterAnimationStateCallback(animationName, stateCallback);
        RegisterAnimationEventCallback(animationName, eventCallback);
    }

    /// <summary>
    /// Stop and Pause do the same thing: both set the speed to minSpeed and neither rewinds the
    /// clip.
    /// </summary>
    public void Stop() {
        if (animationType == AnimationType.Animator) {
            GetCurrentAnimator().speed = minSpeed;
        }
        else {
            GetCurrentAnimation()[animationName].speed = minSpeed;
        }
    }

    /// <summary>
    /// Restores currentSpeed, so a SetSpeed call made while paused takes effect here.
    /// </summary>
    public void Resume() {
        if (animationType == AnimationType.Animator) {
            GetCurrentAnimator().speed = currentSpeed;
        }
        else {
            GetCurrentAnimation()[animationName].speed = currentSpeed;
        }
    }

    public void Pause() {
        if (animationType == AnimationType.Animator) {
            GetCurrentAnimator().speed = minSpeed;
        }
        else {
            GetCurrentAnimation()[animationName].speed = minSpeed;
        }
    }

    /// <summary>
    /// Only stores the value; it takes effect at the next Play or Resume.
    /// </summary>
    public void SetSpeed(float speedValue) {
        currentSpeed = speedValue;
    }

    /// <summary>
    /// 注册动画状态回调
    /// </summary>
    void RegisterAnimationStateCallback(string animationName, Action<AnimationStateProperty> stateCallback) {
        // Empty names and null callbacks are ignored.
        if (!string.IsNullOrEmpty(animationName) && stateCallback != null) {
            List<Action<AnimationStateProperty>> tAnimationCallback = null;
            if (stateCallbacks.TryGetValue(animationName, out tAnimationCallback)) {
                //多个动画控制器指向同一个目录的时候，会进入多次RegisterAnimationStateCallback方法
                bool isAdd = false;
                // Delegate equality compares target and method, so the same method on the same
                // object is stored once per name even when Play is called repeatedly.
                foreach (Action<AnimationStateProperty> item in tAnimationCallback) {
                    if (item == stateCallback) {
                        isAdd = true;
                    }
                }
                if (!isAdd) {
                    tAnimationCallback.Add(stateCallback);
                }
            }
            else {
                tAnimationCallback = new List<Action<AnimationStateProperty>>();
                tAnimationCallback.Add(stateCallback);
                stateCallbacks.Add(animationName, tAnimationCallback);
            }
        }
    }

    /// <summary>
    /// 注册动画事件回调
    /// </summary>
    void RegisterAnimationEventCallback(string animationName, Action<AnimationEventProperty> eventCallback) {
        // Same de-duplication rule as the state callbacks, applied to the event lists.
        if (!string.IsNullOrEmpty(animationName) && eventCallback != null) {
            List<Action<AnimationEventProperty>> tAnimationCallback = null;
            if (eventCallbacks.TryGetValue(animationName, out tAnimationCallback)) {
                //多个动画控制器指向同一个目录的时候，会进入多次RegisterAnimationEventCallback方法
                bool isAdd = false;
                foreach (Action<AnimationEventProperty> item in tAnimationCallback) {
                    if (item == eventCallback) {
                        isAdd = true;
                    }
                }
                if (!isAdd) {
                    tAnimationCallback.Add(eventCallback);
                }
            }
            else {
                tAnimationCallback = new List<Action<AnimationEventProperty>>();
                tAnimationCallback.Add(eventCallback);
                eventCallbacks.Add(animationName, tAnimationCallback);
            }
        }
    }

    /// <summary>
    /// 动作状态回调
    /// </summary>
    void InvokeState(AnimationState animationState) {
        // Both branches do the same thing: the lookup key is the last played name, not a name
        // supplied with the state.
        if (animationType == AnimationType.Animator) {
            UpdateState(animationName, animationState);
        }
        else {
            UpdateState(animationName, animationState);
        }
    }

    /// <summary>
    /// Nothing runs when no list exists for the name; callbacks run in registration order.
    /// </summary>
    void UpdateState(string animationName, AnimationState animationState) {
        List<Action<AnimationStateProperty>> tAnimationCallback = GetAnimationStateCallback(animationName);
        if (tAnimationCallback != null && tAnimationCallback.Count > 0) {
            stateProperty.SetProperty(animationName, animationState);
            foreach (Action<AnimationStateProperty> action in tAnimationCallback) {
                action(stateProperty);
            }
        }
    }

    /// <summary>
    /// 动作事件回调
    /// </summary>
    void InvokeEvent(string eventName) {
        // As with InvokeState, only the event name is passed in, while the lookup key is the last
        // played animation.
        if (animationType == AnimationType.Animator) {
            UpdateEvent(animationName, eventName);
        }
        else {
            UpdateEvent(animationName, eventName);
        }
    }

    void UpdateEvent(string animationName, string eventName) {
        List<Action<AnimationEventProperty>> tAnimationCallback = GetAnimationEventCallback(animationName);
        if (tAnimationCallback != null && tAnimationCallback.Count > 0) {
            eventProperty.SetProperty(animationName, eventName);
            foreach (Action<AnimationEventProperty> action in tAnimationCallback) {
                action(eventProperty);
            }
        }
    }

    /// <summary>
    /// Returns the stored list itself, not a copy.
    /// </summary>
    List<Action<AnimationStateProperty>> GetAnimationStateCallback(string animationName) {
        if (!string.IsNullOrEmpty(animationName) && stateCallbacks.ContainsKey(animationName)) {
            return stateCallbacks[animationName];

        }
        return null;

    }

    List<Action<AnimationEventProperty>> GetAnimationEventCallback(string animationName) {
        if (!string.IsNullOrEmpty(animationName) && eventCallbacks.ContainsKey(animationName)) {
            return eventCallbacks[animationName];
        }
        return null;
    }

    /// <summary>
    /// While the component is missing, every call repeats GetComponent and resets currentSpeed
    /// again.
    /// </summary>
    Animator GetCurrentAnimator() {
        if (currentAnimator == null) {
            Initial();
            currentAnimator = GetComponent<Animator>();
        }
        return currentAnimator;
    }

    Animation GetCurrentAnimation() {
        if (currentAnimation == null) {
            Initial();
            currentAnimation = GetComponent<Animation>();
        }
        return currentAnimation;
    }

    /// <summary>
    /// Clears all callbacks and the stored speed, but leaves the speed of the component that is
    /// already playing unchanged.
    /// </summary>
    public void Reset() {
        currentSpeed = maxSpeed;
        stateCallbacks.Clear();
        eventCallbacks.Clear();
        stateProperty.Reset();
        eventProperty.Reset();
    }

    /// <summary>
    /// Inside this class this nested enum hides UnityEngine.AnimationState, so the parameter of
    /// InvokeState is this enum.
    /// </summary>
    public enum AnimationState {
        Start,
        Center,
        Complete,
    }
}

/// <summary>
/// Payload for event callbacks: the last played animation name and the event that fired.
/// </summary>
public class AnimationEventProperty {
    public string animationName;
    public string eventName;

    public void SetProperty(string animationName, string eventName) {
        this.animationName = animationName;
        this.eventName = eventName;
    }

    /// <summary>
    /// Sets empty strings, not null.
    /// </summary>
    public void Reset() {
        animationName = string.Empty;
        eventName = string.Empty;
    }
}

public class AnimationStateProperty {
    public string animationName;
    public AnimationController.AnimationState animationState;

    public void SetProperty(string animationName, AnimationController.AnimationState animationState) {
        this.animationName = animationName;
        this.animationState = animationState;
    }

    /// <summary>
    /// Returns the state to Start.
    /// </summary>
    public void Reset() {
        animationName = string.Empty;
        animationState = AnimationController.AnimationState.Start;
    }
}
