/*
 * Samples a bone's rotation keyframes at a given time and blends the result into the bone's
 * current rotation. Keyframes are stored flat in frames as pairs (time, angle offset from the
 * setup rotation). Apply either holds the last key or interpolates between the two keys around the
 * time. Each difference is wrapped into -180..180 so the bone turns the short way, then scaled by
 * alpha.
 */
using System.Collections.Generic;

namespace Spine
{
	public class RotateTimeline : CurveTimeline
	{
		/// <summary>
		/// Added to a key's time index, this reaches the previous key's time. The frame count is
		/// shifted by 1 when the array is sized, so each key takes two floats.
		/// </summary>
		protected const int PREV_FRAME_TIME = -2;

		protected const int FRAME_VALUE = 1;

		internal int boneIndex;

		internal float[] frames;

		public RotateTimeline(int frameCount)
			: base(frameCount)
		{
			frames = new float[frameCount << 1];
		}

		public int BoneIndex
		{
			get
			{
				return boneIndex;
			}

			set
			{
				boneIndex = value;
			}
		}

		public float[] Frames
		{
			get
			{
				return frames;
			}

			set
			{
				frames = value;
			}
		}

		/// <summary>
		/// Sets the time and angle of the specified keyframe.
		/// </summary>
		public void SetFrame(int frameIndex, float time, float angle)
		{
			// Key n starts at index 2n. For example, key 3 writes its time to frames[6] and its
			// angle to frames[7].
			frameIndex *= 2;

			frames[frameIndex] = time;

			frames[frameIndex + 1] = angle;
		}

		public override void Apply(Skeleton skeleton, float lastTime, float time, List<Event> firedEvents, float alpha)
		{
			float[] frames = this.frames;

			if (time < frames[0]) return; // Time is before first frame.

			Bone bone = skeleton.bones[boneIndex];

			// frames[Length - 2] is the last key's time. Anything at or past it holds the last
			// angle.
			if (time >= frames[frames.Length - 2])
			{
				// Time is after last frame.
				float amount = bone.data.rotation + frames[frames.Length - 1] - bone.rotation;

				while (amount > 180) amount -= 360;

				while (amount < -180) amount += 360;

				bone.rotation += amount * alpha;

				return;
			}

			// Interpolate between the previous frame and the current frame.
			int frame = Animation.binarySearch(frames, time, 2);

			float prevRotation = frames[frame - 1];

			float frameTime = frames[frame];

			// The previous key's time is frames[frame - 2]. With a previous time of 0, a frame
			// time of 1 and a time of 0.25, the fraction is 1 - (-0.75 / -1) = 0.25 of the way
			// from the previous key.
			float percent = 1 - (time - frameTime) / (frames[frame + PREV_FRAME_TIME] - frameTime);

			// The fraction is clamped to 0..1 before easing. Key index frame/2 minus 1 picks the
			// curve of the segment that starts at the previous key, so frame 2 uses curve 0.
			percent = GetCurvePercent((frame >> 1) - 1, percent < 0 ? 0 : (percent > 1 ? 1 : percent));

			// Keys at 170 and -170 give -340, and the loop wraps this to 20. Interpolation then
			// crosses 180 rather than sweeping 340 degrees.
			float amountInner = frames[frame + FRAME_VALUE] - prevRotation;

			while (amountInner > 180) amountInner -= 360;

			while (amountInner < -180) amountInner += 360;

			amountInner = bone.data.rotation + (prevRotation + amountInner * percent) - bone.rotation;

			while (amountInner > 180) amountInner -= 360;

			while (amountInner < -180) amountInner += 360;

			bone.rotation += amountInner * alpha;
		}
	}
}
