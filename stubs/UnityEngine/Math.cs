// Stand-in for the Unity engine: vectors, quaternions, colours, Mathf and Random with their real
// arithmetic.
using System;

namespace UnityEngine
{
	public struct Vector2
	{
		public float x;
		public float y;

		public Vector2 (float x, float y) { this.x = x; this.y = y; }

		public void Set (float newX, float newY) { x = newX; y = newY; }

		public static Vector2 zero { get { return new Vector2 (0, 0); } }

		public static Vector2 one { get { return new Vector2 (1, 1); } }

		public static Vector2 operator + (Vector2 a, Vector2 b) { return new Vector2 (a.x + b.x, a.y + b.y); }

		public static Vector2 operator - (Vector2 a, Vector2 b) { return new Vector2 (a.x - b.x, a.y - b.y); }

		public static Vector2 operator * (Vector2 a, float d) { return new Vector2 (a.x * d, a.y * d); }

		public static Vector2 operator / (Vector2 a, float d) { return new Vector2 (a.x / d, a.y / d); }

		/// <summary>
		/// Compares both components exactly in this stub, unlike Unity, whose Vector2 equality
		/// treats vectors closer than a small tolerance as equal.
		/// </summary>
		public static bool operator == (Vector2 a, Vector2 b) { return a.x == b.x && a.y == b.y; }

		public static bool operator != (Vector2 a, Vector2 b) { return !(a == b); }

		public static implicit operator Vector3 (Vector2 v) { return new Vector3 (v.x, v.y, 0); }

		public static implicit operator Vector2 (Vector3 v) { return new Vector2 (v.x, v.y); }

		public override bool Equals (object other) { return other is Vector2 v && v == this; }

		public override int GetHashCode () { return x.GetHashCode () ^ (y.GetHashCode () << 2); }

		public override string ToString () { return string.Format ("({0:F1}, {1:F1})", x, y); }
	}

	public struct Vector3
	{
		public float x;
		public float y;
		public float z;

		public Vector3 (float x, float y, float z) { this.x = x; this.y = y; this.z = z; }

		public Vector3 (float x, float y) : this (x, y, 0) { }

		public static Vector3 zero { get { return new Vector3 (0, 0, 0); } }

		public static Vector3 one { get { return new Vector3 (1, 1, 1); } }

		public static Vector3 right { get { return new Vector3 (1, 0, 0); } }

		public float magnitude { get { return (float)Math.Sqrt (x * x + y * y + z * z); } }

		public static float Distance (Vector3 a, Vector3 b) { return (a - b).magnitude; }

		public static Vector3 Lerp (Vector3 a, Vector3 b, float t) {
			t = Mathf.Clamp01 (t);
			return a + (b - a) * t;
		}

		public static Vector3 Scale (Vector3 a, Vector3 b) { return new Vector3 (a.x * b.x, a.y * b.y, a.z * b.z); }

		public static Vector3 operator + (Vector3 a, Vector3 b) { return new Vector3 (a.x + b.x, a.y + b.y, a.z + b.z); }

		public static Vector3 operator - (Vector3 a, Vector3 b) { return new Vector3 (a.x - b.x, a.y - b.y, a.z - b.z); }

		public static Vector3 operator - (Vector3 a) { return new Vector3 (-a.x, -a.y, -a.z); }

		public static Vector3 operator * (Vector3 a, float d) { return new Vector3 (a.x * d, a.y * d, a.z * d); }

		public static Vector3 operator * (float d, Vector3 a) { return a * d; }

		public static Vector3 operator / (Vector3 a, float d) { return new Vector3 (a.x / d, a.y / d, a.z / d); }

		public static bool operator == (Vector3 a, Vector3 b) { return (a - b).magnitude < 1e-5f; }

		public static bool operator != (Vector3 a, Vector3 b) { return !(a == b); }

		public override bool Equals (object other) { return other is Vector3 v && v.x == x && v.y == y && v.z == z; }

		public override int GetHashCode () { return x.GetHashCode () ^ (y.GetHashCode () << 2) ^ (z.GetHashCode () >> 2); }

		public override string ToString () { return string.Format ("({0:F1}, {1:F1}, {2:F1})", x, y, z); }
	}

	public struct Quaternion
	{
		public float x;
		public float y;
		public float z;
		public float w;

		public Quaternion (float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }

		public static Quaternion identity { get { return new Quaternion (0, 0, 0, 1); } }

		public static Quaternion Inverse (Quaternion q) { return new Quaternion (-q.x, -q.y, -q.z, q.w); }

		/// <summary>Rotation by z, then x, then y degrees, as Unity applies Euler angles.</summary>
		public static Quaternion Euler (Vector3 e) {
			Func<Vector3, float, Quaternion> axis = (a, deg) => {
				float h = deg * Mathf.Deg2Rad / 2;
				float s = (float)Math.Sin (h);
				return new Quaternion (a.x * s, a.y * s, a.z * s, (float)Math.Cos (h));
			};
			return axis (new Vector3 (0, 1, 0), e.y) * axis (new Vector3 (1, 0, 0), e.x) * axis (new Vector3 (0, 0, 1), e.z);
		}

		public Vector3 eulerAngles {
			get {
				float sinX = 2 * (w * x - y * z);
				float ex = Math.Abs (sinX) >= 1 ? Math.Sign (sinX) * 90f : (float)Math.Asin (sinX) * Mathf.Rad2Deg;
				float ey = (float)Math.Atan2 (2 * (w * y + x * z), 1 - 2 * (x * x + y * y)) * Mathf.Rad2Deg;
				float ez = (float)Math.Atan2 (2 * (w * z + x * y), 1 - 2 * (x * x + z * z)) * Mathf.Rad2Deg;
				return new Vector3 ((ex + 360) % 360, (ey + 360) % 360, (ez + 360) % 360);
			}
		}

		public static Quaternion operator * (Quaternion a, Quaternion b) {
			return new Quaternion (
				a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
				a.w * b.y + a.y * b.w + a.z * b.x - a.x * b.z,
				a.w * b.z + a.z * b.w + a.x * b.y - a.y * b.x,
				a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
		}

		public static Vector3 operator * (Quaternion q, Vector3 v) {
			Quaternion r = q * new Quaternion (v.x, v.y, v.z, 0) * Inverse (q);
			return new Vector3 (r.x, r.y, r.z);
		}
	}

	public struct Color
	{
		public float r;
		public float g;
		public float b;
		public float a;

		public Color (float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }

		public Color (float r, float g, float b) : this (r, g, b, 1f) { }

		public static Color white { get { return new Color (1, 1, 1, 1); } }

		public static Color black { get { return new Color (0, 0, 0, 1); } }

		public static Color red { get { return new Color (1, 0, 0, 1); } }

		public static Color cyan { get { return new Color (0, 1, 1, 1); } }

		/// <summary>
		/// Compares all four channels exactly in this stub, unlike Unity, whose Color equality
		/// converts both colours to Vector4 and treats ones within a small tolerance as equal.
		/// </summary>
		public static bool operator == (Color x, Color y) { return x.r == y.r && x.g == y.g && x.b == y.b && x.a == y.a; }

		public static bool operator != (Color x, Color y) { return !(x == y); }

		public override bool Equals (object other) { return other is Color c && c == this; }

		public override int GetHashCode () { return r.GetHashCode () ^ g.GetHashCode () << 2 ^ b.GetHashCode () >> 2 ^ a.GetHashCode () >> 1; }

		public override string ToString () { return string.Format ("RGBA({0:F3}, {1:F3}, {2:F3}, {3:F3})", r, g, b, a); }
	}

	public static class Mathf
	{
		public const float Deg2Rad = (float)(Math.PI / 180);

		public const float Rad2Deg = (float)(180 / Math.PI);

		public static float Min (float a, float b) { return a < b ? a : b; }

		public static int Min (int a, int b) { return a < b ? a : b; }

		public static float Abs (float f) { return Math.Abs (f); }

		public static int Abs (int i) { return Math.Abs (i); }

		public static float Sin (float f) { return (float)Math.Sin (f); }

		public static float Cos (float f) { return (float)Math.Cos (f); }

		public static int FloorToInt (float f) { return (int)Math.Floor (f); }

		public static float Clamp (float value, float min, float max) { return value < min ? min : value > max ? max : value; }

		public static float Clamp01 (float value) { return Clamp (value, 0, 1); }

		public static float Lerp (float a, float b, float t) { return a + (b - a) * Clamp01 (t); }

		public static bool Approximately (float a, float b) {
			return Math.Abs (b - a) < Math.Max (1e-6f * Math.Max (Math.Abs (a), Math.Abs (b)), float.Epsilon * 8);
		}

		public static float SmoothDamp (float current, float target, ref float currentVelocity, float smoothTime) {
			smoothTime = Math.Max (0.0001f, smoothTime);
			float omega = 2f / smoothTime;
			float x = omega * Time.deltaTime;
			float exp = 1f / (1f + x + 0.48f * x * x + 0.235f * x * x * x);
			float change = current - target;
			float temp = (currentVelocity + omega * change) * Time.deltaTime;
			currentVelocity = (currentVelocity - omega * temp) * exp;
			float output = target + (change + temp) * exp;
			if (target - current > 0 == output > target) {
				output = target;
				currentVelocity = (output - target) / Time.deltaTime;
			}
			return output;
		}
	}

	public static class Random
	{
		static readonly System.Random random = new System.Random ();

		/// <summary>An int from min (inclusive) to max (exclusive).</summary>
		public static int Range (int min, int max) { return max <= min ? min : random.Next (min, max); }

		/// <summary>A float from min to max, both inclusive.</summary>
		public static float Range (float min, float max) { return min + (float)random.NextDouble () * (max - min); }
	}

	public struct Rect
	{
		public float x;
		public float y;
		public float width;
		public float height;

		public Rect (float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
	}
}

namespace UnityEngine
{
	public struct Bounds
	{
		public Vector3 center;
		public Vector3 size;

		public Bounds (Vector3 center, Vector3 size) { this.center = center; this.size = size; }
	}
}
