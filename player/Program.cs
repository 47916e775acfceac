// Stand-in for the Unity player: loads Scene_Splash and runs frames at 30 per second; standard
// input stands for the user's hands, one command a line:
//   send OBJECT METHOD [ARG]   what a wired button does: SendMessage to the named active object
//   type OBJECT TEXT           keyboard into that object's tk2dUIDynamicTextInput
//   drag OBJECT PIXELS         a finger's sideways drag on that object's tk2dUIScrollableArea
//   show                       the active objects and the text each text component shows
//   quit
// --data DIR sets Application.persistentDataPath (PlayerPrefs and the asset cache).
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Globalization;
using System.Reflection;
using System.IO;
using System.Linq;
using System.Threading;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Player
{
	public static class Program
	{
		public static void Main (string[] args) {
			int data = Array.IndexOf (args, "--data");
			Application.persistentDataPath = Path.GetFullPath (data >= 0 ? args[data + 1] : "PersistentData");
			Scenes.Register ();
			SceneManager.LoadScene (GameSceneManager.sceneSplash);

			BlockingCollection<string> input = new BlockingCollection<string> ();
			new Thread (() => {
				string line;
				while ((line = Console.ReadLine ()) != null) input.Add (line);
				input.Add ("quit");
			}) { IsBackground = true }.Start ();

			Stopwatch clock = Stopwatch.StartNew ();
			while (!Application.isQuitting) {
				long frameStart = clock.ElapsedMilliseconds;
				Engine.RunFrame ();
				while (input.TryTake (out string line)) {
					try {
						Execute (line.Trim ());
					} catch (Exception e) {
						UnityEngine.Debug.LogException (e);
					}
				}
				int rest = 33 - (int)(clock.ElapsedMilliseconds - frameStart);
				if (rest > 0) Thread.Sleep (rest);
			}
		}

		static GameObject Find (string name) {
			return Engine.ActiveObjects ().FirstOrDefault (go => go.name == name)
				?? Engine.ActiveObjects ().FirstOrDefault (go => go.name == name + "(Clone)");
		}

		static void Execute (string line) {
			string[] words = line.Split (new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0) return;
			GameObject target = words.Length > 1 ? Find (words[1]) : null;
			switch (words[0]) {
				case "quit":
					Application.Quit ();
					return;
				case "show":
					Show ();
					return;
				case "send" when words.Length >= 3:
					string[] call = words[2].Split (new[] { ' ' }, 2);
					if (target == null) Console.WriteLine ("> no active object " + words[1]);
					else target.SendMessage (call[0], call.Length > 1 ? Argument (target, call[0], call[1]) : null);
					return;
				case "type" when words.Length >= 2:
					tk2dUIDynamicTextInput field = target?.GetComponent<tk2dUIDynamicTextInput> ();
					if (field == null) Console.WriteLine ("> no input " + words[1]);
					else field.SetInputText (words.Length > 2 ? words[2] : string.Empty);
					return;
				case "drag" when words.Length == 3:
					tk2dUIScrollableArea area = target?.GetComponent<tk2dUIScrollableArea> ();
					if (area == null) Console.WriteLine ("> no scroll area " + words[1]);
					else Drag (area, float.Parse (words[2], CultureInfo.InvariantCulture));
					return;
				default:
					Console.WriteLine ("> commands: send OBJECT METHOD [ARG] | type OBJECT TEXT | drag OBJECT PIXELS | show | quit");
					return;
			}
		}

		/// <summary>The content follows the finger, and the area's value with it.</summary>
		static void Drag (tk2dUIScrollableArea area, float pixels) {
			area.contentContainer.transform.localPosition += new Vector3 (pixels, 0, 0);
			area.Value -= pixels / (area.ContentLength - area.VisibleAreaLength);
		}

		/// <summary>The ARG as the receiving method takes it (a number or an enum name), as an animation event passes it.</summary>
		static object Argument (GameObject target, string method, string text) {
			foreach (Component c in target.GetComponents<Component> ()) {
				for (Type t = c.GetType (); t != null; t = t.BaseType) {
					MethodInfo m = t.GetMethods (BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
						.FirstOrDefault (x => x.Name == method && x.GetParameters ().Length == 1);
					if (m != null) {
						Type p = m.GetParameters ()[0].ParameterType;
						return p.IsEnum ? Enum.Parse (p, text) : p.IsAssignableFrom (typeof (string)) ? text : Convert.ChangeType (text, p, CultureInfo.InvariantCulture);
					}
				}
			}
			return text;
		}

		static void Show () {
			Console.WriteLine ("> scene " + Application.loadedLevelName);
			foreach (GameObject go in Engine.ActiveObjects ()) {
				int depth = 0;
				for (Transform t = go.transform.parent; t != null; t = t.parent) depth++;
				string text = string.Join (" | ", go.GetComponents<tk2dDynamicText> ().Select (t => t.Text)
					.Concat (go.GetComponents<tk2dTextMesh> ().Select (t => t.text))
					.Concat (go.GetComponents<tk2dUIDynamicTextInput> ().Select (t => "[" + t.GetInputText () + "]")));
				Console.WriteLine ("> " + new string (' ', depth * 2) + go.name + (text.Length > 0 ? ": " + text : string.Empty));
			}
		}
	}
}
