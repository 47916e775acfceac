// Stand-in for the Unity engine: the player loop. One call of RunFrame runs one frame
// (Start, Update, coroutines and invokes, LateUpdate, then the destroys); the scene table maps a
// scene name to the builder that creates its root objects.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		/// <summary>Scene name -> builder of that scene's root objects (the host fills it).</summary>
		public static readonly Dictionary<string, Action> Scenes = new Dictionary<string, Action> ();

		/// <summary>How many levels of placeholder objects the placeholder rule makes below a component (blank assets go at every level).</summary>
		public const int PlaceholderDepth = 5;

		/// <summary>How many placeholders an unwired array field gets.</summary>
		public const int PlaceholderArrayCount = 4;

		internal static readonly List<GameObject> liveObjects = new List<GameObject> ();
		static readonly List<KeyValuePair<Object, float>> destroyQueue = new List<KeyValuePair<Object, float>> ();
		static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo> ();
		static DateTime lastFrame = DateTime.UtcNow;
		static int placeholderLevel;
		internal static string pendingScene;
		internal static AsyncOperation pendingOperation;

		/// <summary>Runs one frame.</summary>
		public static void RunFrame () {
			DateTime now = DateTime.UtcNow;
			Time.deltaTime = Math.Min ((float)(now - lastFrame).TotalSeconds, 0.3333f);
			lastFrame = now;
			Time.time += Time.deltaTime;
			Time.frameCount++;
			if (pendingScene != null && (pendingOperation == null || pendingOperation.allowSceneActivation)) {
				LoadNow ();
			}
			List<MonoBehaviour> behaviours = Behaviours ();
			foreach (MonoBehaviour mb in behaviours.Where (Running)) {
				if (!mb.started) {
					mb.started = true;
					CallByName (mb, "Start", null);
				}
			}
			foreach (MonoBehaviour mb in behaviours.Where (b => Running (b) && b.started)) {
				CallByName (mb, "Update", null);
			}
			foreach (MonoBehaviour mb in behaviours.Where (b => !b.destroyed && b.gameObject.activeInHierarchy)) {
				RunInvokes (mb);
				foreach (Routine r in mb.routines.ToList ()) {
					if (mb.routines.Contains (r) && !mb.destroyed && mb.gameObject.activeInHierarchy && r.Ready ()) {
						Step (mb, r);
					}
				}
			}
			foreach (MonoBehaviour mb in behaviours.Where (b => Running (b) && b.started)) {
				CallByName (mb, "LateUpdate", null);
			}
			foreach (KeyValuePair<Object, float> d in destroyQueue.Where (d => d.Value <= Time.time).ToList ()) {
				destroyQueue.Remove (d);
				if (d.Key) {
					DestroyNow (d.Key);
				}
			}
		}

		/// <summary>Destroys every object, kept ones too, as when the player quits.</summary>
		public static void DestroyAll () {
			// Unlike Unity on quit, no OnApplicationQuit is sent first; each root tree gets only
			// the OnDisable and OnDestroy that DestroyNow sends.
			foreach (GameObject go in liveObjects.Where (g => g.transform.parent == null).ToList ()) {
				DestroyNow (go);
			}
			destroyQueue.Clear ();
			pendingScene = null;
			pendingOperation = null;
		}

		static bool Running (MonoBehaviour b) { return !b.destroyed && b.enabled && b.awoken && b.gameObject.activeInHierarchy; }

		static List<MonoBehaviour> Behaviours () {
			return liveObjects.ToList ().SelectMany (go => go.components.OfType<MonoBehaviour> ()).ToList ();
		}

		/// <summary>The active objects of the scene, parents before children.</summary>
		public static IEnumerable<GameObject> ActiveObjects () {
			return liveObjects.Where (go => go.transform.parent == null).ToList ()
				.SelectMany (go => go.transform.Subtree ()).Where (go => go.activeInHierarchy);
		}

		#region lifecycle

		internal static MethodInfo FindMethod (Type type, string name, int parameters) {
			string key = type.FullName + "." + name + "/" + parameters;
			if (!methods.TryGetValue (key, out MethodInfo found)) {
				for (Type t = type; t != null && found == null; t = t.BaseType) {
					found = t.GetMethods (BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
						.FirstOrDefault (m => m.Name == name && m.GetParameters ().Length == parameters);
				}
				methods[key] = found;
			}
			return found;
		}

		/// <summary>Calls a method by name (private too), with the value when it takes one.</summary>
		internal static bool CallByName (Component c, string name, object value) {
			MethodInfo m = value != null ? FindMethod (c.GetType (), name, 1) ?? FindMethod (c.GetType (), name, 0) : FindMethod (c.GetType (), name, 0) ?? FindMethod (c.GetType (), name, 1);
			if (m == null) {
				return false;
			}
			try {
				object result = m.Invoke (c, m.GetParameters ().Length == 1 ? new[] { value } : null);
				if (result is IEnumerator e && c is MonoBehaviour mb) {
					Start (mb, e);
				}
			} catch (TargetInvocationException ex) {
				Debug.LogException (ex.InnerException);
			} catch (ArgumentException) {
				Debug.LogError ("Failed to call function " + name + " of class " + c.GetType ().Name);
			}
			return true;
		}

		internal static void Wake (Component c) {
			if (c is MonoBehaviour mb && !mb.awoken) {
				mb.awoken = true;
				CallByName (mb, "Awake", null);
				if (mb.enabled && !mb.destroyed && mb.gameObject.activeInHierarchy) {
					CallByName (mb, "OnEnable", null);
				}
			}
		}

		internal static void ActiveChanged (GameObject go, bool was) {
			if (go.activeInHierarchy == was) {
				return;
			}
			foreach (GameObject g in go.transform.Subtree ().ToList ()) {
				if (g != go && !g.activeSelf) {
					continue;
				}
				foreach (MonoBehaviour mb in g.components.OfType<MonoBehaviour> ().ToList ()) {
					if (was) {
						mb.routines.Clear ();
						if (mb.awoken && mb.enabled) {
							CallByName (mb, "OnDisable", null);
						}
					} else if (!mb.awoken) {
						Wake (mb);
					} else if (mb.enabled) {
						CallByName (mb, "OnEnable", null);
					}
				}
			}
		}

		internal static void QueueDestroy (Object obj, float t) {
			destroyQueue.Add (new KeyValuePair<Object, float> (obj, Time.time + t));
		}

		internal static void DestroyNow (Object obj) {
			if (obj is Component c) {
				if (c is Transform) {
					DestroyNow (c.gameObject);
					return;
				}
				if (c is MonoBehaviour mb && mb.awoken) {
					if (mb.enabled && mb.gameObject.activeInHierarchy) {
						CallByName (mb, "OnDisable", null);
					}
					CallByName (mb, "OnDestroy", null);
				}
				c.destroyed = true;
				c.gameObject.components.Remove (c);
			} else if (obj is GameObject go) {
				foreach (Transform child in go.transform.children.ToList ()) {
					DestroyNow (child.gameObject);
				}
				foreach (Component comp in go.components.Skip (1).ToList ()) {
					DestroyNow (comp);
				}
				go.transform.parent?.children.Remove (go.transform);
				go.destroyed = true;
				go.transform.destroyed = true;
				liveObjects.Remove (go);
			} else {
				obj.destroyed = true;
			}
		}

		#endregion

		#region placeholders and clones

		static bool Serialized (FieldInfo f) {
			return !f.IsStatic && !f.IsDefined (typeof (NonSerializedAttribute), true) && (f.IsPublic || f.IsDefined (typeof (SerializeField), true));
		}

		static IEnumerable<FieldInfo> Fields (Type type) {
			for (Type t = type; t != null && t != typeof (MonoBehaviour) && t != typeof (Object); t = t.BaseType) {
				foreach (FieldInfo f in t.GetFields (BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					yield return f;
				}
			}
		}

		/// <summary>
		/// The placeholder rule: each serialized field of a Unity object type that is still null gets
		/// a blank object named after the field (an array gets PlaceholderArrayCount of them). As
		/// Unity's serializer does, other serialized fields are never null: a string is empty, a list
		/// or an array of classes is empty, an array of values (positions, numbers) has
		/// PlaceholderArrayCount default ones, and a serializable class gets an instance.
		/// </summary>
		internal static void FillPlaceholders (Component c) {
			if (!(c is MonoBehaviour)) {
				return;
			}
			placeholderLevel++;
			try {
				FillFields (c, c.GetType (), c.transform);
			} finally {
				placeholderLevel--;
			}
		}

		/// <summary>Fills the Unity object fields of target, and of the serializable classes it holds.</summary>
		static void FillFields (object c, Type type, Transform owner) {
			foreach (FieldInfo f in Fields (type).Where (Serialized)) {
				object value = f.GetValue (c);
				if (value != null) {
					if (f.FieldType.IsClass && f.FieldType.IsDefined (typeof (SerializableAttribute), false) && !typeof (Object).IsAssignableFrom (f.FieldType)) {
						FillFields (value, f.FieldType, owner);
					}
					continue;
				}
				Type ft = f.FieldType;
				if (ft == typeof (string)) {
					f.SetValue (c, string.Empty);
				} else if (ft.IsArray && !typeof (Object).IsAssignableFrom (ft.GetElementType ())) {
					// An unset serialized array of values gets PlaceholderArrayCount default
					// elements, that is 4, where Unity's serializer gives an empty array.
					f.SetValue (c, Array.CreateInstance (ft.GetElementType (), ft.GetElementType ().IsValueType ? PlaceholderArrayCount : 0));
				} else if (ft.IsGenericType && ft.GetGenericTypeDefinition () == typeof (List<>)) {
					f.SetValue (c, Activator.CreateInstance (ft));
				} else if (ft.IsClass && !ft.IsAbstract && ft.IsDefined (typeof (SerializableAttribute), false) && !typeof (Object).IsAssignableFrom (ft)
					&& ft.GetConstructor (Type.EmptyTypes) != null) {
					object created = Activator.CreateInstance (ft);
					f.SetValue (c, created);
					FillFields (created, ft, owner);
				} else if (f.FieldType.IsArray && typeof (Object).IsAssignableFrom (f.FieldType.GetElementType ())) {
					// An unset array of Unity objects gets PlaceholderArrayCount placeholders,
					// named after the field plus an index, so a field icons gets icons0 to icons3,
					// where Unity's serializer gives an empty array.
					Type element = f.FieldType.GetElementType ();
					Array array = Array.CreateInstance (element, PlaceholderArrayCount);
					for (int i = 0; i < array.Length; i++) {
						array.SetValue (Placeholder (element, f.Name + i, owner), i);
					}
					f.SetValue (c, array);
				} else if (typeof (Object).IsAssignableFrom (f.FieldType)) {
					// Unity leaves an unassigned object reference null; here it gets a matching
					// component found up the parent chain, a blank object, or null when the type
					// is abstract or PlaceholderDepth is passed.
					f.SetValue (c, Placeholder (f.FieldType, f.Name, owner));
				}
			}
		}

		static Object Placeholder (Type type, string name, Transform parent) {
			if (type.IsAbstract) {
				return null;
			}
			if (typeof (Component).IsAssignableFrom (type)) {
				// A field of a type the object or one of its parents already holds is wired to that
				// one, as a child's reference to its manager is.
				for (Transform t = parent; t != null; t = t.parent) {
					Component owner = t.gameObject.components.FirstOrDefault (c => !c.destroyed && type.IsInstanceOfType (c));
					if (owner != null) {
						return owner;
					}
				}
			}
			if (type == typeof (GameObject) || typeof (Component).IsAssignableFrom (type)) {
				if (placeholderLevel > PlaceholderDepth) {
					return null;
				}
				// Under a blank parent of its own, as a widget sits in a panel of the prefab.
				GameObject frame = new GameObject (name + "Parent") { isPlaceholder = true };
				frame.transform.SetParent (parent, false);
				GameObject go = new GameObject (name) { isPlaceholder = true };
				go.transform.SetParent (frame.transform, false);
				return type == typeof (GameObject) ? go : go.GetComponent (type);
			}
			Object asset = (Object)Activator.CreateInstance (type, true);
			asset.name = name;
			return asset;
		}

		/// <summary>A blank prefab (an asset, outside the scene) named after its path.</summary>
		internal static GameObject BlankPrefab (string name) {
			return new GameObject (name, true) { isPlaceholder = true };
		}

		/// <summary>
		/// Instantiate: a new instance of each script (its field initialisers run), given the
		/// serialized fields of the original. A serialized array, list or serializable class is
		/// copied; a reference to an object inside the copied tree points at its copy.
		/// </summary>
		internal static GameObject Clone (GameObject original, Transform parent) {
			Dictionary<Object, Object> map = new Dictionary<Object, Object> (ReferenceEqualityComparer.Instance);
			GameObject clone = CloneTree (original, map);
			clone.name = original.name + "(Clone)";
			clone.transform.SetParent (parent, false);
			foreach (KeyValuePair<Object, Object> pair in map.Where (p => p.Value is Component).ToList ()) {
				IEnumerable<FieldInfo> fields = pair.Value is MonoBehaviour ? Fields (pair.Value.GetType ()).Where (Serialized) : Fields (pair.Value.GetType ());
				foreach (FieldInfo f in fields) {
					f.SetValue (pair.Value, CopySerialized (f.GetValue (pair.Key), map));
				}
			}
			foreach (GameObject go in clone.transform.Subtree ().ToList ()) {
				if (go.activeInHierarchy) {
					foreach (Component c in go.components.ToList ()) {
						Wake (c);
					}
				}
			}
			return clone;
		}

		static object CopySerialized (object value, Dictionary<Object, Object> map) {
			Type type = value?.GetType ();
			if (value is Object o) {
				return map.TryGetValue (o, out Object mapped) ? mapped : o;
			}
			if (value is Array a) {
				Array array = (Array)a.Clone ();
				for (int i = 0; i < array.Length; i++) {
					array.SetValue (CopySerialized (a.GetValue (i), map), i);
				}
				return array;
			}
			if (value is IList list && type.IsGenericType && type.GetGenericTypeDefinition () == typeof (List<>)) {
				IList copy = (IList)Activator.CreateInstance (type);
				foreach (object e in list) {
					copy.Add (CopySerialized (e, map));
				}
				return copy;
			}
			if (type != null && type.IsClass && type != typeof (string) && type.Assembly != typeof (object).Assembly && type.IsDefined (typeof (SerializableAttribute), false)) {
				object copy = type.GetConstructor (BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
					? Activator.CreateInstance (type, true) : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject (type);
				foreach (FieldInfo f in Fields (type).Where (Serialized)) {
					f.SetValue (copy, CopySerialized (f.GetValue (value), map));
				}
				return copy;
			}
			return value;
		}

		static GameObject CloneTree (GameObject original, Dictionary<Object, Object> map) {
			GameObject go = new GameObject (original.name) { isPlaceholder = original.isPlaceholder, tag = original.tag, layer = original.layer };
			map[original] = go;
			map[original.transform] = go.transform;
			if (!original.activeSelf) {
				go.SetActive (false);
			}
			Transform t = go.transform;
			t.localPosition = original.transform.localPosition;
			t.localRotation = original.transform.localRotation;
			t.localScale = original.transform.localScale;
			foreach (Component c in original.components.Skip (1)) {
				Component copy = c is MonoBehaviour ? (Component)Activator.CreateInstance (c.GetType (), true) : (Component)c.MemberwiseCloneFor ();
				copy.gameObject = go;
				copy.destroyed = false;
				if (copy is MonoBehaviour mb) {
					mb.enabled = ((MonoBehaviour)c).enabled;
				}
				go.components.Add (copy);
				map[c] = copy;
			}
			foreach (Transform child in original.transform.children) {
				CloneTree (child.gameObject, map).transform.SetParent (t, false);
			}
			return go;
		}

		#endregion

		#region scenes

		internal static void LoadNow () {
			string scene = pendingScene;
			AsyncOperation op = pendingOperation;
			pendingScene = null;
			pendingOperation = null;
			foreach (GameObject go in liveObjects.Where (g => g.transform.parent == null && !g.keepOnLoad).ToList ()) {
				DestroyNow (go);
			}
			destroyQueue.Clear ();
			SceneManagement.SceneManager.activeScene = scene;
			if (Scenes.TryGetValue (scene, out Action builder)) {
				builder ();
			} else {
				// Unity keeps the current scene when the name is not in the build; here the roots
				// not kept on load are already destroyed above, so only the kept objects remain.
				Debug.LogError ("Scene '" + scene + "' couldn't be loaded because it has not been added to the build settings");
			}
			if (op != null) {
				op.isDone = true;
				op.progress = 1f;
			}
		}

		#endregion

		#region coroutines and invokes

		internal class Routine
		{
			internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator> ();
			internal Coroutine handle;
			internal object waitFor;
			internal float until;

			internal bool Ready () {
				switch (waitFor) {
					case WaitForSeconds _:
						return Time.time >= until;
					case AsyncOperation op:
						return op.isDone;
					case WWW www:
						return www.isDone;
					case Coroutine co:
						return co.done;
					default:
						return true;
				}
			}
		}

		internal class Invocation
		{
			internal string methodName;
			internal float due;
			internal float rate;
		}

		internal static Coroutine Start (MonoBehaviour mb, IEnumerator e) {
			Routine r = new Routine { handle = new Coroutine () };
			r.stack.Push (e);
			mb.routines.Add (r);
			Step (mb, r);
			return r.handle;
		}

		static void Step (MonoBehaviour mb, Routine r) {
			while (r.stack.Count > 0) {
				IEnumerator top = r.stack.Peek ();
				bool more;
				try {
					more = top.MoveNext ();
				} catch (Exception ex) {
					Debug.LogException (ex);
					more = false;
					r.stack.Clear ();
				}
				if (!more) {
					if (r.stack.Count > 0) {
						r.stack.Pop ();
					}
					continue;
				}
				object current = top.Current;
				if (current is IEnumerator nested) {
					r.stack.Push (nested);
					continue;
				}
				r.waitFor = current;
				if (current is WaitForSeconds w) {
					r.until = Time.time + w.seconds;
				}
				return;
			}
			r.handle.done = true;
			mb.routines.Remove (r);
		}

		static void RunInvokes (MonoBehaviour mb) {
			foreach (Invocation i in mb.invocations.Where (i => i.due <= Time.time).ToList ()) {
				if (!mb.invocations.Contains (i)) {
					continue;
				}
				if (i.rate > 0) {
					i.due += i.rate;
				} else {
					mb.invocations.Remove (i);
				}
				CallByName (mb, i.methodName, null);
			}
		}

		#endregion
	}

	internal static class ObjectCloneExtension
	{
		static readonly MethodInfo memberwise = typeof (object).GetMethod ("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);

		internal static object MemberwiseCloneFor (this Object o) { return memberwise.Invoke (o, null); }
	}
}
