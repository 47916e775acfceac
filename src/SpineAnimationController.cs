/*
 * A Unity component that wraps a SkeletonAnimation. It plays named animations on track 0 and
 * forwards the animation state's start, end, complete and event notifications to callbacks stored
 * per animation name. Every public Play or control call first runs Initial, which finds the
 * SkeletonAnimation and subscribes the handlers once. Play records the name it started, and the
 * handlers dispatch only while the skeleton's AnimationName still equals that name. Two shared
 * property objects are refilled and handed to every callback, so a callback that keeps one sees
 * later values.
 */
using System;
using System.Collections.Generic;
using Spine.Unity;
using UnityEngine;
using UnityEngine.SceneManagement;
using Spine;
using Debug = UnityEngine.Debug;
using Object = UnityEngine.Object;

public class SpineAnimationController : MonoBehaviour
{
	/// <summary>
	/// This nested enum hides Spine.AnimationState inside the class. That is why the handlers below
	/// spell out Spine.AnimationState.
	/// </summary>
	public enum AnimationState
	{
		Start,
		End,
		Complete
	}

	/// <summary>
	/// Set once by Initial. Later calls skip resetting timeScale and checkSwitch.
	/// </summary>
	private bool initialSwitch;

	/// <summary>
	/// True while StateStart, StateEnd, StateComplete and Event are subscribed to the state. It
	/// guards against subscribing twice.
	/// </summary>
	private bool initialSkeletonSwitch;

	private SkeletonAnimation skeletonAnimation;

	private string animationName;

	/// <summary>
	/// Both callback lookups return null until Initial has set this.
	/// </summary>
	private bool checkSwitch;

	/// <summary>
	/// Value that Resume writes back to state.TimeScale. Only the timeScale overloads and the first
	/// hookup change it.
	/// </summary>
	private float timeScale;

	/// <summary>
	/// Callbacks keyed by animation name. Lists only grow, except through ResetAnimationPropertys.
	/// </summary>
	private Dictionary<string, List<Action<SpineAnimationStateProperty>>> stateCallbacks = new Dictionary<string, List<Action<SpineAnimationStateProperty>>>();

	private Dictionary<string, List<Action<SpineAnimationEventProperty>>> eventCallbacks = new Dictionary<string, List<Action<SpineAnimationEventProperty>>>();

	private SpineAnimationStateProperty stateProperty = new SpineAnimationStateProperty();

	private SpineAnimationEventProperty eventProperty = new SpineAnimationEventProperty();

	/// <summary>
	/// When true, Play and Reset rebuild the skeleton animation through RebuildAnimation after
	/// starting a clip.
	/// </summary>
	[SerializeField]
	private bool lockFrameSwitch;

	public void SetSkeletonAnimation(SkeletonAnimation skeletonAnimation)
	{
		this.skeletonAnimation = skeletonAnimation;
	}

	private void Start()
	{
		Initial();
	}

	private void Initial()
	{
		if (!initialSwitch)
		{
			timeScale = 1f;

			initialSwitch = true;

			checkSwitch = true;
		}

		// Runs on every call, so a SkeletonAnimation assigned or created after Start is picked up
		// on the next Play or control call.
		InitialSkeleton();
	}

	private void InitialSkeleton()
	{
		if (skeletonAnimation == null)
		{
			skeletonAnimation = GetComponent<SkeletonAnimation>();
		}

		// A missing component or state leaves the flag false, so the subscription is retried on
		// the next call.
		if (!initialSkeletonSwitch && skeletonAnimation != null && skeletonAnimation.state != null)
		{
			initialSkeletonSwitch = true;

			skeletonAnimation.state.Start += StateStart;

			skeletonAnimation.state.End += StateEnd;

			skeletonAnimation.state.Complete += StateComplete;

			skeletonAnimation.state.Event += Event;

			// Replaces the 1f default with the state's own speed.
			timeScale = skeletonAnimation.state.TimeScale;
		}
	}

	private void StateStart(Spine.AnimationState state, int trackIndex)
	{
		State(AnimationState.Start);
	}

	private void StateEnd(Spine.AnimationState state, int trackIndex)
	{
		State(AnimationState.End);
	}

	private void StateComplete(Spine.AnimationState state, int trackIndex, int loopCount)
	{
		State(AnimationState.Complete);
	}

	/// <summary>
	/// Detaches the four handlers and clears the flag so InitialSkeleton can attach them again.
	/// </summary>
	private void ResetSkeleton()
	{
		if (initialSkeletonSwitch && skeletonAnimation != null && skeletonAnimation.state != null)
		{
			initialSkeletonSwitch = false;

			skeletonAnimation.state.Start -= StateStart;

			skeletonAnimation.state.End -= StateEnd;

			skeletonAnimation.state.Complete -= StateComplete;

			skeletonAnimation.state.Event -= Event;
		}
	}

	/// <summary>
	/// ResetAnimation is followed by detaching and re-attaching, which leaves the handlers on
	/// whatever state the component holds afterward. The re-attach also reloads the stored
	/// timeScale from that state.
	/// </summary>
	private void RebuildAnimation()
	{
		if (lockFrameSwitch && skeletonAnimation != null)
		{
			skeletonAnimation.ResetAnimation();

			ResetSkeleton();

			InitialSkeleton();
		}
	}

	public void Play(string animationName)
	{
		if (CheckPlayCondition(animationName))
		{
			this.animationName = animationName;

			skeletonAnimation.AnimationName = animationName;

			skeletonAnimation.loop = false;

			// This overload forces speed 1 on the state but leaves the stored timeScale. A later
			// Resume therefore restores the stored value, not 1.
			skeletonAnimation.state.TimeScale = 1f;

			skeletonAnimation.state.SetAnimation(0, animationName, false);

			RebuildAnimation();
		}
	}

	public void Play(string animationName, Action<SpineAnimationStateProperty> stateCallback, Action<SpineAnimationEventProperty> eventCallback)
	{
		if (CheckPlayCondition(animationName))
		{
			this.animationName = animationName;

			skeletonAnimation.AnimationName = animationName;

			skeletonAnimation.loop = false;

			skeletonAnimation.state.TimeScale = 1f;

			skeletonAnimation.state.SetAnimation(0, animationName, false);

			RebuildAnimation();

			// Callbacks are registered after SetAnimation and RebuildAnimation. They are kept
			// under the animation name for later plays of the same clip.
			RegisterAnimationStateCallback(animationName, stateCallback);

			RegisterAnimationEventCallback(animationName, eventCallback);
		}
	}

	public void Play(string animationName, bool loopSwitch)
	{
		if (CheckPlayCondition(animationName))
		{
			this.animationName = animationName;

			skeletonAnimation.AnimationName = animationName;

			skeletonAnimation.loop = loopSwitch;

			skeletonAnimation.state.TimeScale = 1f;

			skeletonAnimation.state.SetAnimation(0, animationName, loopSwitch);

			RebuildAnimation();
		}
	}

	public void Play(string animationName, bool loopSwitch, Action<SpineAnimationStateProperty> stateCallback, Action<SpineAnimationEventProperty> eventCallback)
	{
		if (CheckPlayCondition(animationName))
		{
			this.animationName = animationName;

			skeletonAnimation.AnimationName = animationName;

			skeletonAnimation.loop = loopSwitch;

			skeletonAnimation.state.TimeScale = 1f;

			skeletonAnimation.state.SetAnimation(0, animationName, loopSwitch);

			RebuildAnimation();

			RegisterAnimationStateCallback(animationName, stateCallback);

			RegisterAnimationEventCallback(animationName, eventCallback);
		}
	}

	/// <summary>
	/// Only the overloads with a timeScale parameter change the value Resume restores.
	/// </summary>
	public void Play(string animationName, float timeScale, bool loopSwitch)
	{
		if (CheckPlayCondition(animationName))
		{
			this.animationName = animationName;

			skeletonAnimation.AnimationName = animationName;

			skeletonAnimation.loop = loopSwitch;

			this.timeScale = timeScale;

			skeletonAnimation.state.TimeScale = timeScale;

			skeletonAnimation.state.SetAnimation(0, animationName, loopSwitch);

			RebuildAnimation();
		}
	}

	public void Play(string animationName, float timeScale, bool loopSwitch, Action<SpineAnimationStateProperty> stateCallback, Action<SpineAnimationEventProperty> eventCallback)
	{
		if (CheckPlayCondition(animationName))
		{
			this.animationName = animationName;

			skeletonAnimation.AnimationName = animationName;

			skeletonAnimation.loop = loopSwitch;

			this.timeScale = timeScale;

			skeletonAnimation.state.TimeScale = timeScale;

			skeletonAnimation.state.SetAnimation(0, animationName, loopSwitch);

			RebuildAnimation();

			RegisterAnimationStateCallback(animationName, stateCallback);

			RegisterAnimationEventCallback(animationName, eventCallback);
		}
	}

	/// <summary>
	/// Unlike the plain overloads, the forced variants skip replaying the clip already set unless
	/// forcedSwitch is true.
	/// </summary>
	public void Play(string animationName, bool loopSwitch, bool forcedSwitch)
	{
		if (CheckForcedPlayCondition(animationName, forcedSwitch))
		{
			this.animationName = animationName;

			skeletonAnimation.AnimationName = animationName;

			skeletonAnimation.loop = loopSwitch;

			skeletonAnimation.state.TimeScale = 1f;

			skeletonAnimation.state.SetAnimation(0, animationName, loopSwitch);

			RebuildAnimation();
		}
	}

	public void Play(string animationName, bool loopSwitch, bool forcedSwitch, Action<SpineAnimationStateProperty> stateCallback, Action<SpineAnimationEventProperty> eventCallback)
	{
		if (CheckForcedPlayCondition(animationName, forcedSwitch))
		{
			this.animationName = animationName;

			skeletonAnimation.AnimationName = animationName;

			skeletonAnimation.loop = loopSwitch;

			skeletonAnimation.state.TimeScale = 1f;

			skeletonAnimation.state.SetAnimation(0, animationName, loopSwitch);

			RebuildAnimation();

			RegisterAnimationStateCallback(animationName, stateCallback);

			RegisterAnimationEventCallback(animationName, eventCallback);
		}
	}

	public void Play(string animationName, float timeScale, bool loopSwitch, bool forcedSwitch)
	{
		if (CheckForcedPlayCondition(animationName, forcedSwitch))
		{
			this.animationName = animationName;

			skeletonAnimation.AnimationName = animationName;

			skeletonAnimation.loop = loopSwitch;

			this.timeScale = timeScale;

			skeletonAnimation.state.TimeScale = timeScale;

			skeletonAnimation.state.SetAnimation(0, animationName, loopSwitch);

			RebuildAnimation();
		}
	}

	public void Play(string animationName, float timeScale, bool loopSwitch, bool forcedSwitch, Action<SpineAnimationStateProperty> stateCallback, Action<SpineAnimationEventProperty> eventCallback)
	{
		if (CheckForcedPlayCondition(animationName, forcedSwitch))
		{
			this.animationName = animationName;

			skeletonAnimation.AnimationName = animationName;

			skeletonAnimation.loop = loopSwitch;

			this.timeScale = timeScale;

			skeletonAnimation.state.TimeScale = timeScale;

			skeletonAnimation.state.SetAnimation(0, animationName, loopSwitch);

			RebuildAnimation();

			RegisterAnimationStateCallback(animationName, stateCallback);

			RegisterAnimationEventCallback(animationName, eventCallback);
		}
	}

	/// <summary>
	/// Playing requires a component, a state, a GameObject that is active itself (activeSelf, not
	/// its parents), and an animation name present in the skeleton data. A missing name is logged
	/// as an error.
	/// </summary>
	private bool CheckPlayCondition(string animationName)
	{
		Initial();

		if (skeletonAnimation != null && skeletonAnimation.state != null && skeletonAnimation.gameObject.activeSelf)
		{
			if (GetContainsAnimation(animationName))
			{
				return true;
			}
			else
			{
				Debug.LogError("物体名称:" + gameObject + ",没有Spine动画：" + animationName);

				return false;
			}
		}
		else
		{
			return false;
		}
	}

	private bool CheckForcedPlayCondition(string animationName, bool forcedSwitch)
	{
		Initial();

		// With "run" already the AnimationName and forcedSwitch false, this fails and nothing
		// restarts. A null AnimationName or a different name passes.
		if (CheckPlayCondition(animationName) && (skeletonAnimation.AnimationName == null || !skeletonAnimation.AnimationName.Equals(animationName) || forcedSwitch))
		{
			if (GetContainsAnimation(animationName))
			{
				return true;
			}
			else
			{
				Debug.LogError("物体名称:" + gameObject + ",没有Spine动画：" + animationName);

				return false;
			}
		}
		else
		{
			return false;
		}
	}

	/// <summary>
	/// Written to state.TimeScale, so it only undoes a Pause or Stop that zeroed that same value.
	/// </summary>
	public void Resume()
	{
		Initial();

		if (skeletonAnimation != null && skeletonAnimation.state != null && skeletonAnimation.gameObject.activeSelf)
		{
			skeletonAnimation.state.TimeScale = timeScale;
		}
	}

	/// <summary>
	/// Zeroes the state's time scale exactly as Pause does. The track stays set, so Resume
	/// continues from the same point.
	/// </summary>
	public void Stop()
	{
		Initial();

		if (skeletonAnimation != null && skeletonAnimation.state != null && skeletonAnimation.gameObject.activeSelf)
		{
			skeletonAnimation.state.TimeScale = 0;
		}
	}

	public void Pause()
	{
		Initial();

		if (skeletonAnimation != null && skeletonAnimation.state != null && skeletonAnimation.gameObject.activeSelf)
		{
			skeletonAnimation.state.TimeScale = 0;
		}
	}

	public void SetColor(Color animationColor)
	{
		Initial();

		// Needs the component and its skeleton. Otherwise the call does nothing.
		if (skeletonAnimation != null && skeletonAnimation.skeleton != null)
		{
			skeletonAnimation.skeleton.SetColor(animationColor);
		}
	}

	/// <summary>
	/// Returns white when no skeleton is available.
	/// </summary>
	public Color GetColor()
	{
		Initial();

		if (skeletonAnimation != null && skeletonAnimation.skeleton != null)
		{
			return new Color(skeletonAnimation.skeleton.r, skeletonAnimation.skeleton.g, skeletonAnimation.skeleton.b, skeletonAnimation.skeleton.a);
		}
		else
		{
			return Color.white;
		}
	}

	/// <summary>
	/// Reads the renderer's world-space bounds. Returns zero only when no SkeletonAnimation is
	/// known.
	/// </summary>
	public Vector3 GetSize()
	{
		if (skeletonAnimation != null)
		{
			return skeletonAnimation.GetComponent<Renderer>().bounds.size;
		}
		else
		{
			return Vector3.zero;
		}
	}

	/// <summary>
	/// The renderer's sortingOrder, not the GameObject layer. This and the following setters do not
	/// call Initial, so skeletonAnimation must already be found by Start or SetSkeletonAnimation.
	/// </summary>
	public int GetLayer()
	{
		return skeletonAnimation.GetComponent<Renderer>().sortingOrder;
	}

	public void SetLayer(int targetLayer)
	{
		skeletonAnimation.GetComponent<Renderer>().sortingOrder = targetLayer;
	}

	/// <summary>
	/// Activates or deactivates the skeleton's GameObject. While it is inactive, Play, Pause, Stop
	/// and Resume do nothing.
	/// </summary>
	public void SetAnimationState(bool animationState)
	{
		skeletonAnimation.gameObject.SetActive(animationState);
	}

	public void SetSkin(string skinName)
	{
		skeletonAnimation.skeleton.SetSkin(skinName);

		// Returns slots to the setup pose so the new skin's attachments replace the old ones.
		skeletonAnimation.skeleton.SetSlotsToSetupPose();
	}

	/// <summary>
	/// This sets the component's timeScale, not state.TimeScale, so it leaves the stored value
	/// that Resume later applies to the state.
	/// </summary>
	public void SetTimeScale(float timeScale)
	{
		skeletonAnimation.timeScale = timeScale;
	}

	public string GetAnimationName()
	{
		return skeletonAnimation.AnimationName;
	}

	/// <summary>
	/// Returns 0 when the name is not found.
	/// </summary>
	public float GetAnimationDuration(string animationName)
	{
		Spine.Animation animation = skeletonAnimation.skeletonDataAsset.GetSkeletonData(false).FindAnimation(animationName);

		if (animation != null)
		{
			return animation.Duration;
		}

		return 0;
	}

	public float GetAnimationDuration(string animationName, bool quietSwitch)
	{
		Spine.Animation animation = skeletonAnimation.skeletonDataAsset.GetSkeletonData(quietSwitch).FindAnimation(animationName);

		if (animation != null)
		{
			return animation.Duration;
		}

		return 0;
	}

	/// <summary>
	/// Writes into the Animation object from the skeleton data, not into a per-controller copy.
	/// Unknown names are ignored.
	/// </summary>
	public void SetAnimationDuration(string animationName, float animationDuration)
	{
		Spine.Animation animation = skeletonAnimation.skeletonDataAsset.GetSkeletonData(false).FindAnimation(animationName);

		if (animation != null)
		{
			animation.Duration = animationDuration;
		}
	}

	public void SetAnimationDuration(string animationName, float animationDuration, bool quietSwitch)
	{
		Spine.Animation animation = skeletonAnimation.skeletonDataAsset.GetSkeletonData(quietSwitch).FindAnimation(animationName);

		if (animation != null)
		{
			animation.Duration = animationDuration;
		}
	}

	/// <summary>
	/// Linear, case-sensitive search. A null name matches nothing, so it returns false.
	/// </summary>
	public bool GetContainsAnimation(string animationName)
	{
		List<Spine.Animation> animationList = skeletonAnimation.skeletonDataAsset.GetSkeletonData(false).Animations;

		for (int i = 0; i < animationList.Count; i++)
		{
			if (animationList[i].Name.Equals(animationName))
			{
				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// Same search over the skeleton data's skins.
	/// </summary>
	public bool GetContainsSkin(string skinName)
	{
		List<Skin> skinList = skeletonAnimation.skeletonDataAsset.GetSkeletonData(false).skins;

		for (int i = 0; i < skinList.Count; i++)
		{
			if (skinList[i].Name.Equals(skinName))
			{
				return true;
			}
		}

		return false;
	}

	public bool GetInitialPlaySwitch()
	{
		return skeletonAnimation.initialPlaySwitch;
	}

	public void SetInitialPlaySwitch(bool initialPlaySwitch)
	{
		skeletonAnimation.initialPlaySwitch = initialPlaySwitch;
	}

	/// <summary>
	/// The trackIndex from the state is not passed here. The name match alone decides whether the
	/// callbacks for the current clip fire.
	/// </summary>
	private void State(AnimationState animationState)
	{
		if (skeletonAnimation.AnimationName == animationName)
		{
			List<Action<SpineAnimationStateProperty>> animationStateCallback = GetAnimationStateCallback(animationName);

			if (animationStateCallback != null && animationStateCallback.Count > 0)
			{
				// One shared instance is refilled for each dispatch and passed to every callback
				// in the list.
				stateProperty.SetProperty(animationName, animationState);

				foreach (Action<SpineAnimationStateProperty> stateCallback in animationStateCallback)
				{
					stateCallback(stateProperty);
				}
			}
		}
	}

	/// <summary>
	/// Subscribed to the state's Event. The forwarded eventName is whatever Spine.Event.ToString
	/// returns.
	/// </summary>
	public void Event(Spine.AnimationState animationState, int trackIndex, Spine.Event animationEvent)
	{
		if (skeletonAnimation.AnimationName == animationName)
		{
			List<Action<SpineAnimationEventProperty>> animationEventCallback = GetAnimationEventCallback(animationName);

			if (animationEventCallback != null && animationEventCallback.Count > 0)
			{
				eventProperty.SetProperty(animationName, animationEvent.ToString());

				foreach (Action<SpineAnimationEventProperty> eventCallback in animationEventCallback)
				{
					eventCallback(eventProperty);
				}
			}
		}
	}

	/// <summary>
	/// Returns null before Initial, or when nothing is registered for the name. State then skips
	/// the dispatch.
	/// </summary>
	private List<Action<SpineAnimationStateProperty>> GetAnimationStateCallback(string animationName)
	{
		if (checkSwitch)
		{
			if (stateCallbacks.ContainsKey(animationName))
			{
				return stateCallbacks[animationName];
			}

			return null;
		}

		return null;
	}

	private List<Action<SpineAnimationEventProperty>> GetAnimationEventCallback(string animationName)
	{
		if (checkSwitch)
		{
			if (eventCallbacks.ContainsKey(animationName))
			{
				return eventCallbacks[animationName];
			}

			return null;
		}

		return null;
	}

	private void RegisterAnimationStateCallback(string animationName, Action<SpineAnimationStateProperty> stateCallback)
	{
		// Null or empty names and null callbacks are ignored.
		if (!String.IsNullOrEmpty(animationName) && stateCallback != null)
		{
			List<Action<SpineAnimationStateProperty>> animationStateCallback = null;

			if (stateCallbacks.TryGetValue(animationName, out animationStateCallback))
			{
				bool repeatedSwitch = false;

				foreach (Action<SpineAnimationStateProperty> item in animationStateCallback)
				{
					// Delegate equality compares target and method, so the same handler registered
					// twice for one name is stored once.
					if (item == stateCallback)
					{
						repeatedSwitch = true;
					}
				}

				if (repeatedSwitch == false)
				{
					animationStateCallback.Add(stateCallback);
				}
			}
			else
			{
				animationStateCallback = new List<Action<SpineAnimationStateProperty>>();

				animationStateCallback.Add(stateCallback);

				stateCallbacks.Add(animationName, animationStateCallback);
			}
		}
	}

	private void RegisterAnimationEventCallback(string animationName, Action<SpineAnimationEventProperty> eventCallback)
	{
		if (!String.IsNullOrEmpty(animationName) && eventCallback != null)
		{
			List<Action<SpineAnimationEventProperty>> animationEventCallback = null;

			if (eventCallbacks.TryGetValue(animationName, out animationEventCallback))
			{
				bool repeatedSwitch = false;

				foreach (Action<SpineAnimationEventProperty> item in animationEventCallback)
				{
					if (item == eventCallback)
					{
						repeatedSwitch = true;
					}
				}

				if (repeatedSwitch == false)
				{
					animationEventCallback.Add(eventCallback);
				}
			}
			else
			{
				animationEventCallback = new List<Action<SpineAnimationEventProperty>>();

				animationEventCallback.Add(eventCallback);

				eventCallbacks.Add(animationName, animationEventCallback);
			}
		}
	}

	/// <summary>
	/// Drops every registered callback and blanks the shared property objects. Handlers stay
	/// subscribed to the state but find no lists.
	/// </summary>
	public void ResetAnimationPropertys()
	{
		stateCallbacks.Clear();

		eventCallbacks.Clear();

		stateProperty.Reset();

		eventProperty.Reset();
	}

	/// <summary>
	/// Unity also calls a MonoBehaviour method named Reset when the component is reset in the
	/// editor. Without lockFrameSwitch it does nothing.
	/// </summary>
	public void Reset()
	{
		RebuildAnimation();
	}
}

/// <summary>
/// The payload passed to state callbacks. It holds the animation name and which notification fired.
/// </summary>
public class SpineAnimationStateProperty
{
	public string animationName;

	public SpineAnimationController.AnimationState animationState;

	public SpineAnimationStateProperty()
	{
	}

	public void SetProperty(string animationName, SpineAnimationController.AnimationState animationState)
	{
		this.animationName = animationName;

		this.animationState = animationState;
	}

	/// <summary>
	/// Start is the enum's first value, used here as the blank state.
	/// </summary>
	public void Reset()
	{
		animationName = string.Empty;

		animationState = SpineAnimationController.AnimationState.Start;
	}
}

/// <summary>
/// The payload passed to event callbacks. It holds the animation name and the event's string form.
/// </summary>
public class SpineAnimationEventProperty
{
	public string animationName;

	public string eventName;

	public SpineAnimationEventProperty()
	{
	}

	public void SetProperty(string animationName, string eventName)
	{
		this.animationName = animationName;

		this.eventName = eventName;
	}

	public void Reset()
	{
		animationName = string.Empty;

		eventName = string.Empty;
	}
}
