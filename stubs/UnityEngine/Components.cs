// Stand-in for the Unity engine: renderers, colliders, cameras, animations and audio keep the
// values set on them and draw or play nothing. An Animation or Animator clip has no frames, so it
// ends at once.
using System;

namespace UnityEngine
{
	public class Renderer : Component
	{
		public bool enabled { get; set; } = true;

		public Material sharedMaterial { get; set; }

		public Material[] sharedMaterials { get; set; } = new Material[0];

		public Material material { get { return sharedMaterial ?? (sharedMaterial = new Material ()); } set { sharedMaterial = value; } }

		public Bounds bounds { get { return GetComponent<MeshFilter> ()?.mesh.bounds ?? new Bounds (transform.position, Vector3.zero); } }

		public int sortingOrder { get; set; }
	}

	public class MeshRenderer : Renderer { }

	public class MeshFilter : Component
	{
		public Mesh mesh { get; set; } = new Mesh ();

		public Mesh sharedMesh { get { return mesh; } set { mesh = value; } }
	}

	public class Collider : Component
	{
		public bool enabled { get; set; } = true;
	}

	public class BoxCollider : Collider
	{
		public Vector3 center { get; set; }

		public Vector3 size { get; set; }
	}

	public class Camera : Behaviour
	{
		public Vector3 WorldToScreenPoint (Vector3 position) { return position; }

		public Vector3 ScreenToWorldPoint (Vector3 position) { return position; }
	}

	public class ParticleSystem : Component
	{
		public int maxParticles { get; set; } = 1000;

		public bool isPlaying { get; private set; }

		public void Play (bool withChildren) { isPlaying = true; }

		public void Pause () { isPlaying = false; }

		public void Stop () { isPlaying = false; }

		public void Simulate (float t, bool withChildren, bool restart = true) { }
	}

	/// <summary>A clip's state on an Animation; a clip here has no frames, so its length is 0.</summary>
	public class AnimationState
	{
		public float speed { get; set; } = 1f;

		public float time { get; set; }

		public float length { get { return 0f; } }
	}

	/// <summary>Legacy animation: a played clip has no frames and ends at once.</summary>
	public class Animation : Behaviour
	{
		readonly System.Collections.Generic.Dictionary<string, AnimationState> states = new System.Collections.Generic.Dictionary<string, AnimationState> ();

		public AnimationState this[string name] {
			get {
				if (!states.TryGetValue (name, out AnimationState state)) {
					states[name] = state = new AnimationState ();
				}
				return state;
			}
		}

		public AnimationClip clip { get; set; }

		public bool isPlaying { get { return false; } }

		public bool Play (string animation) { return true; }

		public void Stop () { }

		public void Stop (string name) { }

		public void AddClip (AnimationClip clip, string newName) { states[newName] = new AnimationState (); }

		public void RemoveClip (string clipName) { states.Remove (clipName); }
	}

	public class Animator : Behaviour
	{
		public float speed { get; set; } = 1f;

		public void Play (string stateName, int layer, float normalizedTime) { }
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip { get; set; }

		public float volume { get; set; } = 1f;

		public float pitch { get; set; } = 1f;

		public bool loop { get; set; }

		public float spatialBlend { get; set; }

		public bool isPlaying { get; private set; }

		public void Play () { isPlaying = clip != null && loop; }

		public void Pause () { isPlaying = false; }

		public void Stop () { isPlaying = false; }
	}

	public struct WebCamDevice
	{
		public string name { get; set; }
	}

	/// <summary>A camera feed; this machine has no cameras.</summary>
	public class WebCamTexture : Texture
	{
		public WebCamTexture (string deviceName, int requestedWidth, int requestedHeight, int requestedFPS) { name = deviceName; }

		public static WebCamDevice[] devices { get { return new WebCamDevice[0]; } }

		public bool isPlaying { get; private set; }

		public void Play () { isPlaying = true; }

		public void Stop () { isPlaying = false; }
	}
}

namespace UnityEngine
{
	public enum UserAuthorization
	{
		WebCam = 1,
		Microphone = 2
	}

	public enum ScaleMode
	{
		StretchToFill,
		ScaleAndCrop,
		ScaleToFit
	}

	/// <summary>Immediate-mode drawing: nothing is drawn.</summary>
	public static class GUI
	{
		public static void DrawTexture (Rect position, Texture image, ScaleMode scaleMode) { }
	}

	/// <summary>The web player's socket policy; this player is not a web player.</summary>
	public static class Security
	{
		public static bool PrefetchSocketPolicy (string ip, int atPort, int timeout) { return false; }
	}
}
