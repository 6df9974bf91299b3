// Stand-in for the Unity engine: the members the game's scripts call, plus Engine, a small API through
// which a host (example/) or a test builds a scene, runs frames and feeds input. Not the real engine.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
	public class SerializeField : Attribute {}

	public struct Vector2 {
		public float x, y;
		public Vector2 (float x, float y) { this.x = x; this.y = y; }
		public float magnitude { get { return (float)Math.Sqrt (x * x + y * y); } }
		public static implicit operator Vector3 (Vector2 v) { return new Vector3 (v.x, v.y, 0); }
		public static implicit operator Vector2 (Vector3 v) { return new Vector2 (v.x, v.y); }
		public static Vector2 Lerp (Vector2 a, Vector2 b, float t) {
			t = Mathf.Clamp01 (t);
			return new Vector2 (a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t);
		}
		public static Vector2 MoveTowards (Vector2 current, Vector2 target, float maxDistanceDelta) {
			float dx = target.x - current.x, dy = target.y - current.y;
			float dist = (float)Math.Sqrt (dx * dx + dy * dy);
			if (dist <= maxDistanceDelta || dist == 0f)
				return target;
			return new Vector2 (current.x + dx / dist * maxDistanceDelta, current.y + dy / dist * maxDistanceDelta);
		}
		public override string ToString () { return string.Format ("({0:0.00}, {1:0.00})", x, y); }
	}

	public struct Vector3 {
		public float x, y, z;
		public Vector3 (float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		public static Vector3 operator + (Vector3 a, Vector3 b) { return new Vector3 (a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3 operator - (Vector3 a, Vector3 b) { return new Vector3 (a.x - b.x, a.y - b.y, a.z - b.z); }
		/// <summary>
		/// This prints only x and y, to two places, while Unity's Vector3 also prints z.
		/// </summary>
		public override string ToString () { return string.Format ("({0:0.00}, {1:0.00})", x, y); }
	}

	public struct Quaternion {
		public static Quaternion identity { get { return new Quaternion (); } }
	}

	public struct Color {
		public float r, g, b, a;
		public Color (float r, float g, float b, float a = 1f) { this.r = r; this.g = g; this.b = b; this.a = a; }
	}

	public static class Mathf {
		public const float PI = (float)Math.PI;
		public static float Ceil (float f) { return (float)Math.Ceiling (f); }
		public static float Clamp01 (float f) { return Math.Max (0f, Math.Min (1f, f)); }
		public static float Lerp (float a, float b, float t) { return a + (b - a) * Clamp01 (t); }
		public static float Max (float a, float b) { return Math.Max (a, b); }
		public static float Abs (float f) { return Math.Abs (f); }
		public static float Sin (float f) { return (float)Math.Sin (f); }
		public static float Cos (float f) { return (float)Math.Cos (f); }
		public static float Atan2 (float y, float x) { return (float)Math.Atan2 (y, x); }
		public static float Repeat (float t, float length) { return t - (float)Math.Floor (t / length) * length; }
	}

	public static class Random {
		static System.Random rng = new System.Random ();
		public static void InitState (int seed) { rng = new System.Random (seed); }
		// Both ends included.
		public static float Range (float min, float max) {
			return min + (max - min) * (float)(rng.Next (0, int.MaxValue) / (double)(int.MaxValue - 1));
		}
		// Upper end excluded.
		public static int Range (int min, int max) { return max <= min ? min : rng.Next (min, max); }
	}

	public static class Time {
		public static float deltaTime;
		public static float time;
	}

	public enum KeyCode { Escape }

	public static class Input {
		internal static bool tapped;
		internal static KeyCode? keyUp;
		public static Vector3 mousePosition;
		public static bool GetMouseButtonDown (int button) { return button == 0 && tapped; }
		public static bool GetKeyUp (KeyCode key) { return keyUp == key; }
	}

	public static class Debug {
		public static void Log (object message) { Console.WriteLine (message); }
		public static void LogError (object message) { Console.WriteLine ("ERROR " + message); }
	}

	public static class Application {
		public static int targetFrameRate;
		/// <summary>
		/// This is a settable field starting in the temp folder, while Unity's is a read-only
		/// property chosen by the platform.
		/// </summary>
		public static string persistentDataPath = Path.Combine (Path.GetTempPath (), "unity-standin");
		/// <summary>
		/// This prints the URL instead of opening it.
		/// </summary>
		public static void OpenURL (string url) { Console.WriteLine ("[url opened] " + url); }
	}

	// Unity keeps these on disk; here one text file in persistentDataPath, written on each set.
	public static class PlayerPrefs {
		static Dictionary<string, string> prefs;
		static string file { get { return Path.Combine (Application.persistentDataPath, "playerprefs.txt"); } }
		static Dictionary<string, string> load () {
			if (prefs == null) {
				prefs = new Dictionary<string, string> ();
				if (File.Exists (file))
					foreach (string line in File.ReadAllLines (file))
						prefs [line.Substring (0, line.IndexOf ('='))] = line.Substring (line.IndexOf ('=') + 1);
			}
			return prefs;
		}
		public static bool HasKey (string key) { return load ().ContainsKey (key); }
		public static void SetString (string key, string value) {
			load () [key] = value;
			Directory.CreateDirectory (Application.persistentDataPath);
			File.WriteAllLines (file, prefs.Select (p => p.Key + "=" + p.Value));
		}
		internal static void Forget () { prefs = null; }
	}

	public static class Resources {
		internal static Dictionary<string, Object> assets = new Dictionary<string, Object> ();
		/// <summary>
		/// Only assets registered through Engine.AddResource are found, not files under a Resources
		/// folder.
		/// </summary>
		public static Object Load (string path) { Object o; return assets.TryGetValue (path, out o) ? o : null; }
		public static T Load<T> (string path) where T : Object { return Load (path) as T; }
	}

	public class Object {
		public string name;
		internal bool destroyed;

		public static T Instantiate<T> (T original) where T : Object {
			// Only GameObjects can be copied here, while Unity also copies a component along with
			// its object.
			return (T)(Object)Engine.Clone ((GameObject)(Object)original, null);
		}
		/// <summary>
		/// The rotation is ignored here, while Unity applies it to the copy.
		/// </summary>
		public static T Instantiate<T> (T original, Vector3 position, Quaternion rotation) where T : Object {
			GameObject copy = Engine.Clone ((GameObject)(Object)original, null);
			copy.transform.position = position;
			return (T)(Object)copy;
		}
		/// <summary>
		/// This takes effect at once and only for GameObjects. Unity also destroys components, and
		/// it waits until after the current frame's updates.
		/// </summary>
		public static void Destroy (Object obj) {
			GameObject go = obj as GameObject;
			if (go == null)
				return;
			go.destroyed = true;
			if (go.transform.parent != null)
				go.transform.parent.children.Remove (go.transform);
			Engine.roots.Remove (go);
		}
	}

	public class GameObject : Object {
		internal List<Component> components = new List<Component> ();
		internal bool prefab;
		public Transform transform;
		bool active = true;

		public GameObject (string name) {
			this.name = name;
			transform = new Transform { gameObject = this };
			Engine.roots.Add (this);
		}
		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { return active; } }
		public bool activeInHierarchy { get { return active && !destroyed && (transform.parent == null ? !prefab : transform.parent.gameObject.activeInHierarchy); } }
		public void SetActive (bool value) { active = value; }

		public T AddComponent<T> () where T : Component, new () {
			T c = new T ();
			c.gameObject = this;
			components.Add (c);
			return c;
		}
		public T GetComponent<T> () where T : class { return components.OfType<T> ().FirstOrDefault (); }
		public T GetComponentInChildren<T> () where T : class {
			T found = GetComponent<T> ();
			foreach (Transform child in transform.children)
				if (found == null && child.gameObject.activeSelf)
					found = child.gameObject.GetComponentInChildren<T> ();
			return found;
		}
		public T GetComponentInParent<T> () where T : class {
			T found = GetComponent<T> ();
			return found != null || transform.parent == null ? found : transform.parent.gameObject.GetComponentInParent<T> ();
		}

		// Active scene objects only, as in Unity.
		public static GameObject Find (string name) {
			// This matches the whole name only, while Unity also accepts a path with '/'.
			return Engine.All ().FirstOrDefault (go => go.name == name && go.activeInHierarchy);
		}
	}

	public class Component : Object {
		public GameObject gameObject;
		public Transform transform { get { return gameObject.transform; } }
		public T GetComponent<T> () where T : class { return gameObject.GetComponent<T> (); }
		public T GetComponentInChildren<T> () where T : class { return gameObject.GetComponentInChildren<T> (); }
		public T GetComponentInParent<T> () where T : class { return gameObject.GetComponentInParent<T> (); }
		/// <summary>
		/// This is a shallow copy, so reference fields still point into the original. Unity's
		/// Instantiate redirects references within the copied hierarchy to the copies.
		/// </summary>
		internal virtual Component Copy () { return (Component)MemberwiseClone (); }
	}

	public class Transform : Component {
		internal List<Transform> children = new List<Transform> ();
		Transform mParent;
		public Vector3 localPosition;
		public Vector3 localScale = new Vector3 (1, 1, 1);

		public Transform parent {
			get { return mParent; }
			// This keeps the world position as Unity does, but setting null throws here, while
			// Unity makes the object a root.
			set {
				Vector3 world = position;
				if (mParent != null)
					mParent.children.Remove (this);
				else
					Engine.roots.Remove (gameObject);
				mParent = value;
				mParent.children.Add (this);
				position = world;
			}
		}
		public Vector3 position {
			// The position is the parent's position plus the local offset, so parent rotation and
			// scale play no part, unlike in Unity.
			get { return mParent == null ? localPosition : mParent.position + localPosition; }
			set { localPosition = mParent == null ? value : value - mParent.position; }
		}
		public Transform Find (string name) { return children.FirstOrDefault (t => t.gameObject.name == name); }
		public Transform FindChild (string name) { return Find (name); }
	}

	public class Behaviour : Component {
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour {
		internal bool started;
		public void StartCoroutine (IEnumerator routine) { Engine.Resume (new Engine.Routine { owner = this, body = routine }); }
		public void StartCoroutine (string methodName) {
			MethodInfo m = GetType ().GetMethod (methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			StartCoroutine ((IEnumerator)m.Invoke (this, null));
		}
	}

	public class WaitForSeconds {
		internal float seconds;
		public WaitForSeconds (float seconds) { this.seconds = seconds; }
	}

	public enum CameraClearFlags { Skybox, SolidColor }

	public class Camera : Behaviour {
		public CameraClearFlags clearFlags;
		public Color backgroundColor;
		public float orthographicSize = 5f;
		/// <summary>
		/// The aspect is fixed at 9:16 portrait, while Unity's follows the screen.
		/// </summary>
		public float aspect = 9f / 16f;
		public static Camera main { get { return Engine.All ().Where (go => go.activeInHierarchy).Select (go => go.GetComponent<Camera> ()).FirstOrDefault (c => c != null); } }
	}

	// Remembers what the scripts set, so a host or a test can read it.
	public class Animator : Behaviour {
		public List<string> triggers = new List<string> ();
		Dictionary<string, bool> bools = new Dictionary<string, bool> ();
		public void SetTrigger (string name) { triggers.Add (name); }
		public void SetBool (string name, bool value) { bools [name] = value; }
		public bool GetBool (string name) { bool v; return bools.TryGetValue (name, out v) && v; }
		internal override Component Copy () {
			Animator a = (Animator)base.Copy ();
			a.triggers = new List<string> (triggers);
			a.bools = new Dictionary<string, bool> (bools);
			return a;
		}
	}

	public class CanvasGroup : Component {
		public float alpha = 1f;
	}

	public class AudioClip : Object {}
	public class Sprite : Object {}

	public class AudioSource : Behaviour {
		public AudioClip lastClip;
		/// <summary>
		/// This plays nothing and ignores the volume; it only records the clip.
		/// </summary>
		public void PlayOneShot (AudioClip clip, float volumeScale) { lastClip = clip; }
	}

	// Runs the scene: one frame starts new behaviours, updates them, then resumes the coroutines due.
	public static class Engine {
		internal class Routine {
			public MonoBehaviour owner;
			public IEnumerator body;
			public float resumeAt;
		}
		internal static List<GameObject> roots = new List<GameObject> ();
		static List<Routine> routines = new List<Routine> ();
		static Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo> ();

		internal static IEnumerable<GameObject> All () { return roots.ToList ().Where (go => !go.prefab).SelectMany (Tree); }
		static IEnumerable<GameObject> Tree (GameObject go) {
			return new [] { go }.Concat (go.transform.children.ToList ().SelectMany (c => Tree (c.gameObject)));
		}

		internal static GameObject Clone (GameObject original, Transform parent) {
			GameObject copy = new GameObject (parent == null ? original.name + "(Clone)" : original.name);
			copy.SetActive (original.activeSelf);
			foreach (Component c in original.components) {
				Component cc = c.Copy ();
				cc.gameObject = copy;
				copy.components.Add (cc);
			}
			if (parent != null)
				copy.transform.parent = parent;
			copy.transform.localPosition = original.transform.localPosition;
			copy.transform.localScale = original.transform.localScale;
			foreach (Transform child in original.transform.children)
				Clone (child.gameObject, copy.transform);
			return copy;
		}

		internal static void Resume (Routine r) {
			if (!r.body.MoveNext ())
				return;
			WaitForSeconds wait = r.body.Current as WaitForSeconds;
			// A plain yield waits for the next frame.
			r.resumeAt = Time.time + (wait != null ? wait.seconds : 0.0001f);
			routines.Add (r);
		}

		static void Call (MonoBehaviour b, string method, object[] args) {
			string key = b.GetType ().FullName + "." + method;
			MethodInfo m;
			if (!methods.TryGetValue (key, out m))
				methods [key] = m = b.GetType ().GetMethod (method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			if (m != null)
				m.Invoke (b, m.GetParameters ().Length == 0 ? null : args);
		}

		static List<MonoBehaviour> Live () {
			return All ().Where (go => go.activeInHierarchy).SelectMany (go => go.components.OfType<MonoBehaviour> ()).Where (b => b.enabled).ToList ();
		}

		public static void Frame (float deltaTime) {
			Time.deltaTime = deltaTime;
			Time.time += deltaTime;
			foreach (MonoBehaviour b in Live ().Where (b => !b.started)) {
				b.started = true;
				Call (b, "Start", null);
			}
			foreach (MonoBehaviour b in Live ())
				if (b.started && b.gameObject.activeInHierarchy)
					Call (b, "Update", null);
			foreach (Routine r in routines.ToList ()) {
				if (!r.owner.gameObject.activeInHierarchy)
					routines.Remove (r);
				else if (r.resumeAt <= Time.time) {
					routines.Remove (r);
					Resume (r);
				}
			}
			Input.tapped = false;
			Input.keyUp = null;
		}

		public static void Run (float seconds) {
			for (int i = 0; i < Math.Round (seconds * 60); i++)
				Frame (1f / 60f);
		}

		// Mouse button 0 goes down for the next frame.
		public static void Tap () { Input.tapped = true; }
		public static void KeyUp (KeyCode key) { Input.keyUp = key; }

		public static void Send (string message, params object[] args) {
			foreach (MonoBehaviour b in Live ())
				Call (b, message, args);
		}

		public static void AddResource (string path, Object asset) { Resources.assets [path] = asset; }

		// Kept out of the scene: not found by Find, never updated; Instantiate copies it in.
		public static T MakePrefab<T> (T go) where T : GameObject {
			go.prefab = true;
			return go;
		}

		public static void Clear () {
			roots.Clear ();
			routines.Clear ();
			Resources.assets.Clear ();
			PlayerPrefs.Forget ();
			Time.time = 0;
			Input.tapped = false;
			Input.keyUp = null;
			UnityEngine.EventSystems.EventSystem.current.underPointer.Clear ();
			GooglePlayGames.PlayGamesPlatform.Reset ();
			UnityEngine.Advertisements.Advertisement.result = UnityEngine.Advertisements.ShowResult.Finished;
			UnityEngine.Advertisements.Advertisement.shown = 0;
			AndroidJavaObject.calls.Clear ();
		}
	}
}
