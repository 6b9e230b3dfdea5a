// A stand-in for the Unity engine, not Unity: only the UnityEngine members that the game's scripts call,
// and Engine, a small frame loop that the host drives and that calls the scripts as Unity does.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("Host")]

namespace UnityEngine {
	public class Object {
		public string name;
		internal bool destroyed;

		public static implicit operator bool(Object o) {
			return o != null && !o.destroyed;
		}

		internal Object Copy() {
			return (Object)MemberwiseClone();
		}

		// An inactive original serves as a prefab: the copy is active, at the position given.
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) {
			GameObject from = original as GameObject ?? ((Component)original).gameObject;
			GameObject copy = new GameObject(from.name + "(Clone)") { tag = from.tag };
			copy.transform.position = position;
			copy.transform.rotation = rotation;
			copy.transform.localScale = from.transform.localScale;
			foreach (Component c in from.components.Skip(1)) {
				Component k = (Component)c.Copy();
				k.gameObject = copy;
				copy.components.Add(k);
			}
			copy.Wake();
			return original is Component ? copy.components[from.components.IndexOf((Component)original)] : copy;
		}

		/// <summary>
		/// Unlike Unity, which destroys objects at the end of the frame, this takes effect at once:
		/// the object leaves Engine.Objects, its components read false right away, and no OnDestroy
		/// is sent.
		/// </summary>
		public static void Destroy(Object o) {
			GameObject g = o as GameObject;
			if (g != null) {
				if (g.active && g.awake) {
					g.Send("OnDisable");
				}
				g.components.ForEach(c => c.destroyed = true);
				Engine.Objects.Remove(g);
			}
			o.destroyed = true;
		}

		public static T FindObjectOfType<T>() where T : Object {
			return Engine.Objects.Where(g => g.active).SelectMany(g => g.components).OfType<T>().FirstOrDefault();
		}

		public static void DontDestroyOnLoad(Object o) {
			((GameObject)o).keep = true;
		}
	}

	public class GameObject : Object {
		public string tag = "Untagged";
		public Transform transform;
		internal bool active = true, awake, keep;
		internal List<Component> components = new List<Component>();

		public GameObject(string name) {
			this.name = name;
			transform = AddComponent<Transform>();
			Engine.Objects.Add(this);
		}

		public bool activeSelf { get { return active; } }

		public bool CompareTag(string tag) {
			return this.tag == tag;
		}

		public T GetComponent<T>() {
			return components.OfType<T>().FirstOrDefault();
		}

		public T AddComponent<T>() where T : Component, new() {
			T c = new T();
			c.gameObject = this;
			components.Add(c);
			return c;
		}

		public void SetActive(bool value) {
			if (active == value) {
				return;
			}
			if (!value && awake) {
				Send("OnDisable");
			}
			active = value;
			if (value && awake) {
				Send("OnEnable");
			}
			Wake();
		}

		// Awake, then OnEnable, when the object is first active after its scene is built.
		internal void Wake() {
			if (!active || awake) {
				return;
			}
			awake = true;
			Send("Awake", false);
			Send("OnEnable");
		}

		internal void Send(string message, bool enabledOnly = true) {
			foreach (MonoBehaviour b in components.OfType<MonoBehaviour>().ToList()) {
				if (b.enabled || !enabledOnly) {
					b.Send(message);
				}
			}
		}

		public static GameObject FindGameObjectWithTag(string tag) {
			return Engine.Objects.Find(g => g.active && g.tag == tag);
		}
	}

	public class Component : Object {
		public GameObject gameObject;
		public Transform transform { get { return gameObject.transform; } }

		public T GetComponent<T>() {
			return gameObject.GetComponent<T>();
		}
	}

	public class Behaviour : Component {
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour {
		internal bool started;

		// A message is found by name, public or not.
		internal void Send(string message) {
			MethodInfo m = GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
			if (m != null) {
				m.Invoke(this, BindingFlags.DoNotWrapExceptions, null, null, null);
			}
		}

		public void StartCoroutine(IEnumerator routine) {
			Engine.Step(new Engine.Routine { owner = this, routine = routine });
		}
	}

	public class Transform : Component {
		public Vector3 position;
		public Quaternion rotation;
		public Vector3 localScale = new Vector3(1, 1, 1);
	}

	public struct Vector3 {
		public static Vector3 zero;
		public float x, y, z;

		public Vector3(float x, float y, float z) {
			this.x = x;
			this.y = y;
			this.z = z;
		}
	}

	public struct Quaternion {
		public static Quaternion identity;
	}

	public class Material : Object {
	}

	public static class RenderSettings {
		public static Material skybox;
	}

	public static class Time {
		public static float timeScale = 1f;
	}

	public enum KeyCode {
		Escape
	}

	public static class Input {
		public static bool GetKeyDown(KeyCode key) {
			return Engine.keys.Contains(key);
		}
	}

	// No sound is heard: playing one prints its name.
	public class AudioSource : Behaviour {
		public void Play() {
			Console.WriteLine("sound " + name);
		}

		public void Stop() {
		}
	}

	// Nothing is drawn: an animation has nothing to move.
	public class Animation : Behaviour {
		public void Play() {
		}

		public void Stop() {
		}
	}

	public class WaitForSeconds {
		internal float seconds;

		public WaitForSeconds(float seconds) {
			this.seconds = seconds;
		}
	}

	public static class Debug {
		public static void Log(object message) {
			Console.WriteLine(message);
		}
	}

	public static class Resources {
		public static void UnloadUnusedAssets() {
		}
	}

	public static class Application {
		public static string loadedLevelName;

		public static void LoadLevel(string name) {
			SceneManagement.SceneManager.LoadScene(name);
		}

		public static void OpenURL(string url) {
			Console.WriteLine("open " + url);
		}
	}

	// Kept in a file between runs, as Unity keeps them; the host names the file.
	public static class PlayerPrefs {
		public static string FileName;
		static Dictionary<string, object> values = new Dictionary<string, object>();

		public static void Open(string file) {
			FileName = file;
			values.Clear();
			if (System.IO.File.Exists(file)) {
				foreach (string[] p in System.IO.File.ReadAllLines(file).Select(l => l.Split(' '))) {
					values[p[0]] = p[1] == "int" ? int.Parse(p[2]) : (object)float.Parse(p[2], CultureInfo.InvariantCulture);
				}
			}
		}

		public static int GetInt(string key) {
			return values.GetValueOrDefault(key) is int i ? i : 0;
		}

		public static float GetFloat(string key) {
			return values.GetValueOrDefault(key) is float f ? f : 0;
		}

		public static void SetInt(string key, int value) {
			Set(key, value);
		}

		public static void SetFloat(string key, float value) {
			Set(key, value);
		}

		public static void DeleteAll() {
			values.Clear();
			Save();
		}

		static void Set(string key, object value) {
			values[key] = value;
			Save();
		}

		/// <summary>
		/// Runs after every change, unlike Unity, which writes prefs to disk on PlayerPrefs.Save or
		/// when the application quits.
		/// </summary>
		static void Save() {
			System.IO.File.WriteAllLines(FileName, values.Select(p => p.Key + (p.Value is int ? " int " : " float ") + Convert.ToString(p.Value, CultureInfo.InvariantCulture)));
		}
	}

	// Not Unity's: the part of the host that loads scenes, runs frames of a fixed length and resumes coroutines.
	public static class Engine {
		public const float FrameLength = 0.02f;
		public static readonly List<GameObject> Objects = new List<GameObject>();
		public static readonly Dictionary<string, Action> Scenes = new Dictionary<string, Action>();
		internal static string pending;
		internal static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
		internal static readonly List<Action> later = new List<Action>();
		static readonly List<Routine> routines = new List<Routine>();
		static double time;

		internal class Routine {
			internal MonoBehaviour owner;
			internal IEnumerator routine;
			internal double at;
		}

		public static void Reset() {
			Objects.ToList().ForEach(Object.Destroy);
			routines.Clear();
			later.Clear();
			keys.Clear();
			pending = null;
			Time.timeScale = 1f;
			RenderSettings.skybox = null;
		}

		// Every object not kept by DontDestroyOnLoad is destroyed, then the named scene is built and woken.
		public static void Load(string scene) {
			Objects.Where(g => !g.keep).ToList().ForEach(Object.Destroy);
			Application.loadedLevelName = scene;
			Scenes[scene]();
			Objects.ToList().ForEach(g => g.Wake());
		}

		public static void Press(KeyCode key) {
			keys.Add(key);
		}

		public static void Run(float seconds) {
			for (int i = 0; i < Math.Round(seconds / FrameLength); i++) {
				Frame();
			}
		}

		public static void Frame() {
			if (pending != null) {
				string scene = pending;
				pending = null;
				Load(scene);
			}
			Action[] due = later.ToArray();
			later.Clear();
			Array.ForEach(due, a => a());
			time += FrameLength * Time.timeScale;
			foreach (MonoBehaviour b in Behaviours().Where(b => !b.started)) {
				if (Runs(b)) {
					b.started = true;
					b.Send("Start");
				}
			}
			foreach (MonoBehaviour b in Behaviours()) {
				if (Runs(b) && b.started) {
					b.Send("Update");
				}
			}
			foreach (Routine r in routines.ToArray()) {
				// Coroutines end here only when their owner is destroyed; Unity also stops them
				// when the owner's GameObject is deactivated.
				if (r.owner.destroyed) {
					routines.Remove(r);
				}
				else if (time >= r.at) {
					Step(r);
				}
			}
			keys.Clear();
		}

		static List<MonoBehaviour> Behaviours() {
			return Objects.SelectMany(g => g.components).OfType<MonoBehaviour>().ToList();
		}

		static bool Runs(MonoBehaviour b) {
			return !b.destroyed && b.enabled && b.gameObject.active && b.gameObject.awake;
		}

		// WaitForSeconds counts game time, which Time.timeScale scales.
		internal static void Step(Routine r) {
			if (!r.routine.MoveNext()) {
				routines.Remove(r);
				return;
			}
			WaitForSeconds wait = r.routine.Current as WaitForSeconds;
			r.at = time + (wait != null ? wait.seconds : 0);
			if (!routines.Contains(r)) {
				routines.Add(r);
			}
		}
	}
}

namespace UnityEngine.UI {
	/// <summary>
	/// A plain Component here, with no enabled flag; Unity's UI Text is a MonoBehaviour.
	/// </summary>
	public class Text : Component {
		public string text;
	}

	public class Image : Component {
		public float fillAmount = 1f;
	}

	public class Button : Component {
		public bool interactable = true;
	}
}

namespace UnityEngine.SceneManagement {
	public static class SceneManager {
		// The scene switches at the next frame.
		public static void LoadScene(string name) {
			Engine.pending = name;
		}
	}
}
