// Stand-in for the Unity engine: assets (text, scriptable objects, blank art), asset bundles,
// WWW (a real HTTP GET), yield instructions, and the components that keep what is set on them
// and draw or play nothing.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Reflection;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		readonly byte[] data;

		public TextAsset () : this (new byte[0]) { }

		internal TextAsset (byte[] data) { this.data = data; }

		public string text { get { return Encoding.UTF8.GetString (data).TrimStart ('\uFEFF'); } }

		public byte[] bytes { get { return data; } }
	}

	public class ScriptableObject : Object
	{
		/// <summary>A new instance whose fields are filled from JSON by field name.</summary>
		internal static ScriptableObject FromJson (Type type, string json) {
			ScriptableObject so = (ScriptableObject)Activator.CreateInstance (type, true);
			JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };
			using (JsonDocument doc = JsonDocument.Parse (json)) {
				foreach (JsonProperty p in doc.RootElement.EnumerateObject ()) {
					FieldInfo f = type.GetField (p.Name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
					f?.SetValue (so, p.Value.Deserialize (f.FieldType, options));
				}
			}
			return so;
		}
	}

	public class Texture : Object
	{
		public int width { get; set; } = 64;

		public int height { get; set; } = 64;
	}

	public class Texture2D : Texture { }

	public class Shader : Object { }

	public struct CharacterInfo
	{
		public Rect uv;
		public Rect vert;
		public float width;
		public bool flipped;
	}

	/// <summary>A blank font: every printable character has a glyph, half the size wide for ASCII, the size wide otherwise.</summary>
	public class Font : Object
	{
		public delegate void FontTextureRebuildCallback ();

		public FontTextureRebuildCallback textureRebuildCallback;

		public Material material { get; set; } = new Material ();

		public bool GetCharacterInfo (char ch, out CharacterInfo info, int size) {
			if (char.IsControl (ch)) {
				info = new CharacterInfo ();
				return false;
			}
			float width = ch < 128 ? size / 2f : size;
			info = new CharacterInfo { width = width, vert = new Rect (0, 0, width, -size), uv = new Rect (0, 0, 0, 0) };
			return true;
		}

		public void RequestCharactersInTexture (string characters, int size) { }
	}

	public class AudioClip : Object
	{
		/// <summary>
		/// Always 0 in this stub, while Unity gives the clip's duration in seconds.
		/// </summary>
		public float length { get { return 0f; } }
	}

	public class AnimationClip : Object { }

	public class Material : Object
	{
		readonly Dictionary<string, float> floats = new Dictionary<string, float> ();

		public Shader shader { get; set; }

		public Color color { get; set; } = Color.white;

		public Texture mainTexture { get; set; }

		/// <summary>
		/// Both setters below ignore their arguments in this stub: SetTexture("_MainTex", t) leaves
		/// mainTexture unchanged and SetColor("_Color", c) leaves color unchanged, unlike Unity,
		/// where those properties read and write the same values.
		/// </summary>
		public void SetTexture (string name, Texture value) { }

		public void SetColor (string name, Color value) { }

		public void SetFloat (string name, float value) { floats[name] = value; }

		public float GetFloat (string name) { return floats.TryGetValue (name, out float v) ? v : 0f; }
	}

	public class Mesh : Object
	{
		public Vector3[] vertices { get; set; } = new Vector3[0];

		public Vector2[] uv { get; set; } = new Vector2[0];

		public Color[] colors { get; set; } = new Color[0];

		public Vector2[] uv2 { get; set; } = new Vector2[0];

		public int[] triangles { get; set; } = new int[0];

		public int subMeshCount { get; set; } = 1;

		/// <summary>
		/// Ignored in this stub, so triangles stays as it was; in Unity this sets the index list of
		/// that submesh.
		/// </summary>
		public void SetTriangles (int[] submeshTriangles, int submesh) { }

		public Bounds bounds {
			get {
				if (vertices.Length == 0) {
					return new Bounds ();
				}
				Vector3 min = vertices[0], max = vertices[0];
				foreach (Vector3 v in vertices) {
					min = new Vector3 (Math.Min (min.x, v.x), Math.Min (min.y, v.y), Math.Min (min.z, v.z));
					max = new Vector3 (Math.Max (max.x, v.x), Math.Max (max.y, v.y), Math.Max (max.z, v.z));
				}
				return new Bounds ((min + max) / 2, max - min);
			}
		}

		public void Clear () {
			vertices = new Vector3[0];
			uv = new Vector2[0];
			colors = new Color[0];
			triangles = new int[0];
		}

		public void RecalculateNormals () { }

		public void RecalculateBounds () { }
	}

	/// <summary>A bundle whose main asset is a TextAsset of its bytes.</summary>
	public class AssetBundle : Object
	{
		public Object mainAsset { get; private set; }

		public static AssetBundle LoadFromMemory (byte[] binary) {
			return new AssetBundle { mainAsset = new TextAsset (binary) };
		}

		public void Unload (bool unloadAllLoadedObjects) { }
	}

	public class YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal bool done;
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;

		public WaitForSeconds (float seconds) { this.seconds = seconds; }
	}

	public class AsyncOperation : YieldInstruction
	{
		public bool isDone { get; internal set; }

		public float progress { get; internal set; }

		public bool allowSceneActivation { get; set; } = true;
	}

	/// <summary>A real GET of an http:// or file:// address, run in the background.</summary>
	public class WWW : IDisposable
	{
		static readonly HttpClient client = new HttpClient ();
		readonly Task<byte[]> download;

		public WWW (string url) {
			download = url.StartsWith ("file://")
				? Task.Run (() => System.IO.File.ReadAllBytes (new Uri (url).LocalPath))
				: client.GetByteArrayAsync (url);
		}

		public bool isDone { get { return download.IsCompleted; } }

		/// <summary>
		/// Only 0 or 1 in this stub, while Unity's WWW reports fractions as the bytes arrive.
		/// </summary>
		public float progress { get { return isDone ? 1f : 0f; } }

		public string error {
			get {
				download.ContinueWith (t => { }).Wait ();
				return download.IsFaulted ? download.Exception.InnerException.Message : null;
			}
		}

		public byte[] bytes { get { return download.Result; } }

		public string text { get { return Encoding.UTF8.GetString (bytes); } }

		public AssetBundle assetBundle { get { return error == null ? AssetBundle.LoadFromMemory (bytes) : null; } }

		public void Dispose () { }
	}
}
