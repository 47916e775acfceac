// Stand-in for the Spine runtime: skeletons keep what is set on them, and an animation state
// raises Start, then Complete and End (Start alone for a loop) on the update after an animation
// is set, as the skeleton has no frames to play. Members the vendored src/Spine files reach as
// internal are public here (another assembly).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Spine
{
	[RequireComponent (typeof (MeshRenderer))]
	public class SkeletonRenderer : MonoBehaviour
	{
		public Spine.Unity.SkeletonDataAsset skeletonDataAsset;

		public Skeleton skeleton = new Skeleton ();

		public Skeleton Skeleton { get { return skeleton; } }
	}

	public class Skeleton
	{
		public List<Bone> bones = new List<Bone> ();

		public float r = 1f, g = 1f, b = 1f, a = 1f;

		public Skin Skin { get; private set; }

		public void SetColor (Color color) {
			r = color.r;
			g = color.g;
			b = color.b;
			a = color.a;
		}

		public void SetSkin (string skinName) { Skin = new Skin { Name = skinName }; }

		public void SetSlotsToSetupPose () { }
	}

	public class SkeletonData
	{
		public List<Animation> Animations { get; } = new List<Animation> ();

		public List<Skin> skins = new List<Skin> ();

		public Animation FindAnimation (string animationName) {
			return Animations.Find (a => a.Name == animationName);
		}
	}

	public class Skin
	{
		public string Name { get; set; }
	}

	public class BoneData
	{
		public float rotation;
		public float scaleX = 1f;
		public float scaleY = 1f;
	}

	public class Bone
	{
		public BoneData data = new BoneData ();
		public float rotation;
		public float scaleX = 1f;
		public float scaleY = 1f;
	}

	public class Animation
	{
		public string Name { get; set; }

		public float Duration { get; set; }

		/// <summary>The index of the first frame after target, in frames of step floats each.</summary>
		public static int binarySearch (float[] values, float target, int step) {
			int low = 0;
			int high = values.Length / step - 2;
			if (high == 0) {
				return step;
			}
			int current = (int)((uint)high >> 1);
			while (true) {
				if (values[(current + 1) * step] <= target) {
					low = current + 1;
				} else {
					high = current;
				}
				if (low == high) {
					return (low + 1) * step;
				}
				current = (int)((uint)(low + high) >> 1);
			}
		}
	}

	public class Event
	{
		public string Name { get; set; }

		public override string ToString () { return Name; }
	}

	public class AnimationState
	{
		public delegate void StartEndDelegate (AnimationState state, int trackIndex);

		public delegate void EventDelegate (AnimationState state, int trackIndex, Event e);

		public delegate void CompleteDelegate (AnimationState state, int trackIndex, int loopCount);

		public event StartEndDelegate Start;

		public event StartEndDelegate End;

		public event CompleteDelegate Complete;

		public event EventDelegate Event;

		readonly Queue<KeyValuePair<int, bool>> started = new Queue<KeyValuePair<int, bool>> ();

		public float TimeScale { get; set; } = 1f;

		public string Current { get; private set; }

		public void SetAnimation (int trackIndex, string animationName, bool loop) {
			Current = animationName;
			started.Enqueue (new KeyValuePair<int, bool> (trackIndex, loop));
		}

		/// <summary>Raises the events of the animations set since the last update.</summary>
		public void Update (float delta) {
			while (started.Count > 0) {
				KeyValuePair<int, bool> entry = started.Dequeue ();
				Start?.Invoke (this, entry.Key);
				if (!entry.Value) {
					Complete?.Invoke (this, entry.Key, 1);
					End?.Invoke (this, entry.Key);
				}
			}
		}

		public void FireEvent (int trackIndex, Event e) { Event?.Invoke (this, trackIndex, e); }
	}

	public abstract class CurveTimeline
	{
		readonly float[] curves;

		protected CurveTimeline (int frameCount) { curves = new float[frameCount - 1]; }

		public abstract void Apply (Skeleton skeleton, float lastTime, float time, List<Event> firedEvents, float alpha);

		/// <summary>Linear: the stand-in keeps no curve data.</summary>
		public float GetCurvePercent (int frameIndex, float percent) { return percent; }
	}

	public class TranslateTimeline : CurveTimeline
	{
		public int boneIndex;
		public float[] frames;

		public TranslateTimeline (int frameCount) : base (frameCount) { frames = new float[frameCount * 3]; }

		public override void Apply (Skeleton skeleton, float lastTime, float time, List<Event> firedEvents, float alpha) { }
	}

	public class AtlasPage { }
}

namespace Spine.Unity
{
	public class SkeletonAnimation : SkeletonRenderer
	{
		public Spine.AnimationState state = new Spine.AnimationState ();

		public float timeScale = 1f;

		public bool loop;

		[field: SerializeField]
		public string AnimationName { get; set; }

		/// <summary>The project's addition: whether Awake plays the starting animation.</summary>
		public bool initialPlaySwitch = true;

		/// <summary>The project's addition: back to the setup pose with a fresh state.</summary>
		public void ResetAnimation () {
			state = new Spine.AnimationState ();
			AnimationName = null;
		}

		void Update () { state.Update (Time.deltaTime * timeScale); }
	}

	public class SkeletonDataAsset : ScriptableObject
	{
		readonly SkeletonData skeletonData = new SkeletonData ();

		public SkeletonData GetSkeletonData (bool quiet) { return skeletonData; }
	}
}
