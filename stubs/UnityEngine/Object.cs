// Stand-in for the Unity engine: the object tree (Object, GameObject, Component, Transform,
// Behaviour, MonoBehaviour) with Unity's null rules, lifecycle calls by name and the
// placeholder rule for unwired serialized fields. Draws nothing.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		static int nextId;
		readonly int id = ++nextId;
		internal bool destroyed;
		string objectName = string.Empty;

		public virtual string name { get { return objectName; } set { objectName = value; } }

		public HideFlags hideFlags { get; set; }

		public int GetInstanceID () { return id; }

		public override string ToString () { return name + " (" + GetType ().Name + ")"; }

		public override bool Equals (object other) { return ReferenceEquals (this, other) || (other == null && destroyed); }

		public override int GetHashCode () { return id; }

		static bool Alive (Object o) { return !ReferenceEquals (o, null) && !o.destroyed; }

		public static bool operator == (Object a, Object b) {
			if (!Alive (a) || !Alive (b)) {
				return !Alive (a) && !Alive (b);
			}
			return ReferenceEquals (a, b);
		}

		public static bool operator != (Object a, Object b) { return !(a == b); }

		public static implicit operator bool (Object o) { return Alive (o); }

		public static void Destroy (Object obj) { Destroy (obj, 0f); }

		public static void Destroy (Object obj, float t) {
			if (Alive (obj)) {
				Engine.QueueDestroy (obj, t);
			}
		}

		public static void DestroyImmediate (Object obj) {
			if (Alive (obj)) {
				Engine.DestroyNow (obj);
			}
		}

		public static void DontDestroyOnLoad (Object target) {
			GameObject go = target as GameObject ?? (target as Component)?.gameObject;
			if (go != null) {
				// Marks the root of any object's hierarchy in this stub, unlike Unity, which
				// applies DontDestroyOnLoad only to root GameObjects or components on them and
				// only warns for any other object.
				go.transform.root.gameObject.keepOnLoad = true;
			}
		}

		public static Object FindObjectOfType (Type type) {
			return FindObjectsOfType (type).FirstOrDefault ();
		}

		public static T FindObjectOfType<T> () where T : Object { return (T)FindObjectOfType (typeof (T)); }

		/// <summary>
		/// Searches only components of active objects in this stub, so a GameObject type finds
		/// nothing, unlike Unity, which also returns GameObjects.
		/// </summary>
		public static Object[] FindObjectsOfType (Type type) {
			return Engine.liveObjects.Where (go => go.activeInHierarchy)
				.SelectMany (go => go.components).Where (c => !c.destroyed && type.IsInstanceOfType (c)).ToArray ();
		}

		public static Object Instantiate (Object original) { return Instantiate (original, null); }

		public static Object Instantiate (Object original, Vector3 position, Quaternion rotation) {
			Object clone = Instantiate (original, null);
			Transform t = (clone as GameObject)?.transform ?? (clone as Component)?.transform;
			if (t != null) {
				t.position = position;
				t.rotation = rotation;
			}
			return clone;
		}

		public static Object Instantiate (Object original, Transform parent) {
			if (original is GameObject go) {
				return Engine.Clone (go, parent);
			}
			if (original is Component c) {
				GameObject clone = Engine.Clone (c.gameObject, parent);
				return clone.components[c.gameObject.components.IndexOf (c)];
			}
			Object copy = (Object)original.MemberwiseClone ();
			copy.name = original.name + "(Clone)";
			return copy;
		}

		public static T Instantiate<T> (T original) where T : Object { return (T)Instantiate ((Object)original, null); }

		public static T Instantiate<T> (T original, Transform parent) where T : Object { return (T)Instantiate ((Object)original, parent); }
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component> ();
		internal bool isPlaceholder;
		internal bool isAsset;
		internal bool keepOnLoad;
		bool active = true;

		public GameObject () : this ("New Game Object") { }

		public GameObject (string name) : this (name, false) { }

		internal GameObject (string name, bool asset) {
			this.name = name;
			isAsset = asset;
			components.Add (new Transform { gameObject = this });
			if (!asset) {
				Engine.liveObjects.Add (this);
			}
		}

		public Transform transform { get { return (Transform)components[0]; } }

		public GameObject gameObject { get { return this; } }

		/// <summary>
		/// Accepts any string in this stub, unlike Unity, which throws when the tag is not defined.
		/// </summary>
		public string tag { get; set; } = "Untagged";

		/// <summary>
		/// Accepts any value in this stub, unlike Unity, which logs an error for layers outside 0
		/// to 31.
		/// </summary>
		public int layer { get; set; }

		public bool activeSelf { get { return active; } }

		public bool activeInHierarchy {
			get { return active && !isAsset && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		public void SetActive (bool value) {
			if (active == value) {
				return;
			}
			bool was = activeInHierarchy;
			active = value;
			Engine.ActiveChanged (this, was);
		}

		public T AddComponent<T> () where T : Component { return (T)AddComponent (typeof (T)); }

		public Component AddComponent (Type type) {
			foreach (RequireComponent required in type.GetCustomAttributes (typeof (RequireComponent), true)) {
				if (!components.Any (x => required.m_Type0.IsInstanceOfType (x))) {
					AddComponent (required.m_Type0);
				}
			}
			Component c = (Component)Activator.CreateInstance (type, true);
			c.gameObject = this;
			components.Add (c);
			Engine.FillPlaceholders (c);
			if (activeInHierarchy) {
				Engine.Wake (c);
			}
			return c;
		}

		public T GetComponent<T> () { return (T)(object)GetComponent (typeof (T)); }

		public Component GetComponent (Type type) {
			Component found = components.FirstOrDefault (c => !c.destroyed && type.IsInstanceOfType (c));
			// Adds the missing component to a placeholder object in this stub, unlike Unity, whose
			// GetComponent never adds one and gives null when none is found.
			if (found == null && isPlaceholder && typeof (Component).IsAssignableFrom (type) && !type.IsAbstract) {
				found = AddComponent (type);
			}
			return found;
		}

		public T[] GetComponentsInChildren<T> () { return GetComponentsInChildren<T> (false); }

		public T[] GetComponentsInChildren<T> (bool includeInactive) {
			return transform.Subtree ().Where (go => includeInactive || go.activeInHierarchy)
				.SelectMany (go => go.components).Where (c => !c.destroyed).OfType<T> ().ToArray ();
		}

		public T[] GetComponents<T> () { return components.Where (c => !c.destroyed).OfType<T> ().ToArray (); }

		public void SendMessage (string methodName) { SendMessage (methodName, null, SendMessageOptions.RequireReceiver); }

		public void SendMessage (string methodName, object value) { SendMessage (methodName, value, SendMessageOptions.RequireReceiver); }

		public void SendMessage (string methodName, SendMessageOptions options) { SendMessage (methodName, null, options); }

		public void SendMessage (string methodName, object value, SendMessageOptions options) {
			bool received = false;
			foreach (Component c in components.ToArray ()) {
				if (!c.destroyed && c is MonoBehaviour) {
					received |= Engine.CallByName (c, methodName, value);
				}
			}
			if (!received && options == SendMessageOptions.RequireReceiver) {
				Debug.LogError ("SendMessage " + methodName + " has no receiver!");
			}
		}
	}

	[Flags]
	public enum HideFlags
	{
		None = 0,
		HideInHierarchy = 1,
		HideInInspector = 2,
		DontSaveInEditor = 4,
		NotEditable = 8,
		DontSaveInBuild = 16,
		DontUnloadUnusedAsset = 32,
		DontSave = 52,
		HideAndDontSave = 61
	}

	public enum SendMessageOptions
	{
		RequireReceiver,
		DontRequireReceiver
	}

	public class Component : Object
	{
		internal GameObject owner;

		public GameObject gameObject { get { return owner; } internal set { owner = value; } }

		public Transform transform { get { return owner.transform; } }

		public override string name { get { return owner.name; } set { owner.name = value; } }

		public string tag { get { return owner.tag; } set { owner.tag = value; } }

		public T GetComponent<T> () { return owner.GetComponent<T> (); }

		public Component GetComponent (Type type) { return owner.GetComponent (type); }

		public T[] GetComponentsInChildren<T> () { return owner.GetComponentsInChildren<T> (); }

		public T[] GetComponentsInChildren<T> (bool includeInactive) { return owner.GetComponentsInChildren<T> (includeInactive); }

		public void SendMessage (string methodName) { owner.SendMessage (methodName); }

		public void SendMessage (string methodName, object value) { owner.SendMessage (methodName, value); }

		public void SendMessage (string methodName, object value, SendMessageOptions options) { owner.SendMessage (methodName, value, options); }
	}

	public class Behaviour : Component
	{
		bool isEnabled = true;

		public bool enabled {
			get { return isEnabled; }
			set {
				if (isEnabled == value) {
					return;
				}
				isEnabled = value;
				if (gameObject.activeInHierarchy && this is MonoBehaviour mb && mb.awoken) {
					Engine.CallByName (this, value ? "OnEnable" : "OnDisable", null);
				}
			}
		}
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken;
		internal bool started;
		internal List<Engine.Routine> routines = new List<Engine.Routine> ();
		internal List<Engine.Invocation> invocations = new List<Engine.Invocation> ();

		public Coroutine StartCoroutine (IEnumerator routine) {
			return Engine.Start (this, routine);
		}

		public Coroutine StartCoroutine (string methodName) { return StartCoroutine (methodName, null); }

		public Coroutine StartCoroutine (string methodName, object value) {
			MethodInfo m = Engine.FindMethod (GetType (), methodName, value != null ? 1 : 0);
			IEnumerator e = (IEnumerator)m.Invoke (this, value != null ? new[] { value } : null);
			return Engine.Start (this, e);
		}

		public void Invoke (string methodName, float time) { InvokeRepeating (methodName, time, -1f); }

		public void InvokeRepeating (string methodName, float time, float repeatRate) {
			invocations.Add (new Engine.Invocation { methodName = methodName, due = Time.time + time, rate = repeatRate });
		}

		public void CancelInvoke () { invocations.Clear (); }

		public void CancelInvoke (string methodName) { invocations.RemoveAll (i => i.methodName == methodName); }
	}

	public class Transform : Component, IEnumerable
	{
		Transform parentTransform;
		internal readonly List<Transform> children = new List<Transform> ();

		public Vector3 localPosition { get; set; }

		public Quaternion localRotation { get; set; } = Quaternion.identity;

		public Vector3 localScale { get; set; } = Vector3.one;

		public Transform parent { get { return parentTransform; } set { SetParent (value); } }

		public Transform root { get { return parentTransform == null ? this : parentTransform.root; } }

		public int childCount { get { return children.Count; } }

		public Transform GetChild (int index) { return children[index]; }

		public IEnumerator GetEnumerator () { return children.ToList ().GetEnumerator (); }

		public Transform Find (string n) {
			Transform node = this;
			foreach (string part in n.Split ('/')) {
				node = node?.children.FirstOrDefault (c => c.name == part);
			}
			return node;
		}

		public void SetParent (Transform p) { SetParent (p, true); }

		public void SetParent (Transform p, bool worldPositionStays) {
			Vector3 world = position;
			bool was = gameObject.activeInHierarchy;
			parentTransform?.children.Remove (this);
			parentTransform = p;
			p?.children.Add (this);
			// Keeps only the world position in this stub, unlike Unity, which with
			// worldPositionStays also keeps the world rotation and scale.
			if (worldPositionStays) {
				position = world;
			}
			Engine.ActiveChanged (gameObject, was);
		}

		public Quaternion rotation {
			get { return parentTransform == null ? localRotation : parentTransform.rotation * localRotation; }
			set { localRotation = parentTransform == null ? value : Quaternion.Inverse (parentTransform.rotation) * value; }
		}

		public Vector3 lossyScale {
			get { return parentTransform == null ? localScale : Vector3.Scale (parentTransform.lossyScale, localScale); }
		}

		public Vector3 position {
			get { return parentTransform == null ? localPosition : parentTransform.TransformPoint (localPosition); }
			set { localPosition = parentTransform == null ? value : parentTransform.InverseTransformPoint (value); }
		}

		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler (value); } }

		public Vector3 localEulerAngles { get { return localRotation.eulerAngles; } set { localRotation = Quaternion.Euler (value); } }

		public Vector3 TransformPoint (Vector3 p) { return position + rotation * Vector3.Scale (lossyScale, p); }

		public Vector3 InverseTransformPoint (Vector3 p) {
			Vector3 s = lossyScale;
			Vector3 local = Quaternion.Inverse (rotation) * (p - position);
			return new Vector3 (s.x == 0 ? 0 : local.x / s.x, s.y == 0 ? 0 : local.y / s.y, s.z == 0 ? 0 : local.z / s.z);
		}

		internal IEnumerable<GameObject> Subtree () {
			yield return gameObject;
			foreach (Transform c in children.ToList ()) {
				foreach (GameObject go in c.Subtree ()) {
					yield return go;
				}
			}
		}
	}
}
