// Plain stand-in for the Unity engine (UnityEngine, UnityEngine.UI): only the members that src/, the example and the
// tests call. Engine.Frame runs one frame (triggers, Awake, Start, Update, coroutines, LateUpdate, a pending LoadLevel);
// nothing is drawn.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
	public struct Vector3 {
		public float x, y, z;
		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		public static Vector3 up => new Vector3(0, 1, 0);
		public static Vector3 forward => new Vector3(0, 0, 1);
		public float this[int i] => i == 0 ? x : i == 1 ? y : z;
		public float magnitude => MathF.Sqrt(x * x + y * y + z * z);
		/// <summary>
		/// A zero-length vector gives NaN components in this stub, unlike Unity, which returns a
		/// zero vector.
		/// </summary>
		public Vector3 normalized => this * (1 / magnitude);
		public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		public static Vector3 operator -(Vector3 a, Vector3 b) => a + b * -1;
		public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
		public static Vector3 MoveTowards(Vector3 a, Vector3 b, float d) => (b - a).magnitude <= d ? b : a + (b - a).normalized * d;
	}
	public struct Color { public static Color red; }
	public class Sprite { }
	public class WaitForSeconds { public float seconds; public WaitForSeconds(float s) { seconds = s; } }
	public struct RaycastHit { public Collider collider; }
	public enum KeyCode { Escape }

	public class GameObject {
		public string name, tag = "Untagged";
		public bool activeSelf = true;
		internal List<Component> components = new List<Component>();
		public GameObject(string name) { this.name = name; AddComponent<Transform>(); Engine.objects.Add(this); }
		public Transform transform => GetComponent<Transform>();
		public T AddComponent<T>() where T : Component, new() { var c = new T { gameObject = this }; components.Add(c); return c; }
		public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
		public void SetActive(bool a) { activeSelf = a; }
		/// <summary>
		/// A tag that is not defined gives null in this stub, unlike Unity, which throws.
		/// </summary>
		public static GameObject FindWithTag(string t) => Engine.objects.FirstOrDefault(g => g.activeSelf && g.tag == t);
	}
	public class Component {
		public GameObject gameObject;
		public Transform transform => gameObject.transform;
		public string name => gameObject.name;
		public string tag => gameObject.tag;
		public Collider collider => GetComponent<Collider>();
		public Animation animation => GetComponent<Animation>();
		public T GetComponent<T>() => gameObject.GetComponent<T>();
	}
	public class Transform : Component {
		public Vector3 position, forward = Vector3.forward, up = Vector3.up;
		public Vector3 TransformDirection(Vector3 d) {
			var right = new Vector3(up.y * forward.z - up.z * forward.y, up.z * forward.x - up.x * forward.z, up.x * forward.y - up.y * forward.x);
			return right * d.x + up * d.y + forward * d.z;
		}
		public void LookAt(Transform t) { forward = (t.position - position).normalized; }
	}
	/// <summary>A box of the given size around its transform's position.</summary>
	public class Collider : Component {
		public Vector3 size = new Vector3(1, 1, 1);
		public bool isTrigger;
		internal bool Near(Vector3 p, Vector3 s, bool edge) {
			for (int i = 0; i < 3; i++) {
				float gap = Math.Abs(p[i] - transform.position[i]), reach = (size[i] + s[i]) / 2;
				if (edge ? gap > reach : gap >= reach) return false;
			}
			return true;
		}
	}
	public class Rigidbody : Component { public bool isKinematic; }
	public class Animation : Component {
		string clip;
		public void Play(string c) { clip = c; }
		public bool IsPlaying(string c) => clip == c;
	}
	public class Behaviour : Component { public bool enabled = true; }
	public class MonoBehaviour : Behaviour {
		internal int started;
		public void StartCoroutine(IEnumerator e) { Engine.Resume(e); }
		public void StartCoroutine(string m) { StartCoroutine((IEnumerator)Engine.Call(this, m)); }
	}

	public static class Engine {
		public static List<GameObject> objects = new List<GameObject>();
		static List<(IEnumerator e, float t)> routines = new List<(IEnumerator, float)>();
		static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();
		internal static IEnumerable<T> Live<T>() => objects.Where(g => g.activeSelf).SelectMany(g => g.components.OfType<T>()).ToList();
		internal static object Call(object o, string m, params object[] a) =>
			o.GetType().GetMethod(m, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(o, a);
		internal static void Resume(IEnumerator e) {
			if (e.MoveNext()) routines.Add((e, Time.time + ((e.Current as WaitForSeconds)?.seconds ?? 0)));
		}
		/// <summary>Runs one frame: triggers, Awake and Start once, Update, coroutines, LateUpdate, then a pending LoadLevel.</summary>
		public static void Frame() {
			Time.time += Time.deltaTime;
			var now = new HashSet<(Collider, Collider)>();
			var colliders = Live<Collider>();
			// Trigger messages are sent here with no Rigidbody in the pair, unlike Unity, which
			// needs one, and only OnTriggerEnter is sent.
			foreach (var a in colliders)
				foreach (var b in colliders)
					if (a != b && (a.isTrigger || b.isTrigger) && a.Near(b.transform.position, b.size, false) && now.Add((a, b)) && !touching.Contains((a, b)))
						foreach (var m in a.gameObject.components.OfType<MonoBehaviour>()) Call(m, "OnTriggerEnter", b);
			touching = now;
			Run("Awake", 0);
			Run("Start", 1);
			var due = routines.Where(r => r.t <= Time.time).ToList();
			Run("Update", 2);
			foreach (var r in due) { routines.Remove(r); Resume(r.e); }
			Run("LateUpdate", 2);
			Input.key = null;
			if (Application.next is int n) {
				objects.Clear();
				routines.Clear();
				Application.next = null;
				Application.loadedLevel = n;
				Application.scenes[n]();
			}
		}
		static void Run(string m, int state) {
			// A disabled script gets no Awake here, unlike Unity, which calls Awake on a disabled
			// script of an active object.
			foreach (var b in Live<MonoBehaviour>().Where(b => b.gameObject.activeSelf && b.enabled && b.started == state)) {
				if (state < 2) b.started++;
				Call(b, m);
			}
		}
	}

	public static class Physics {
		/// <summary>Nearest active box within dist along the ray, skipping a box that holds the origin.</summary>
		public static bool Raycast(Vector3 o, Vector3 d, out RaycastHit hit, float dist) {
			hit = default;
			d = d.normalized;
			foreach (var c in Engine.Live<Collider>()) {
				if (c.Near(o, default, true)) continue;
				float near = 0, far = dist;
				for (int i = 0; i < 3; i++) {
					float lo = c.transform.position[i] - c.size[i] / 2 - o[i], hi = lo + c.size[i];
					if (d[i] == 0) { if (lo > 0 || hi < 0) far = -1; }
					else { near = Math.Max(near, Math.Min(lo / d[i], hi / d[i])); far = Math.Min(far, Math.Max(lo / d[i], hi / d[i])); }
				}
				if (near <= far) { dist = near; hit.collider = c; }
			}
			return hit.collider != null;
		}
	}
	public static class Time {
		public static float timeScale = 1, time;
		/// <summary>
		/// Each frame is a fixed 0.02 s of scaled game time here, unlike Unity, where deltaTime
		/// follows the real frame time.
		/// </summary>
		public static float deltaTime => 0.02f * timeScale;
	}
	public static class Input {
		/// <summary>The key pressed for the next frame.</summary>
		public static KeyCode? key;
		public static bool GetKeyDown(KeyCode k) => key == k;
	}
	public static class PlayerPrefs {
		/// <summary>
		/// Prefs live only in memory for the process here, unlike Unity, which saves them on the
		/// device; they carry over between tests.
		/// </summary>
		static Dictionary<string, int> prefs = new Dictionary<string, int>();
		public static int GetInt(string k) => prefs.GetValueOrDefault(k);
		public static void SetInt(string k, int v) { prefs[k] = v; }
	}
	public static class Application {
		/// <summary>The build's scene builders, by index.</summary>
		public static Action[] scenes;
		public static int loadedLevel;
		public static int? next;
		public static bool quit;
		public static void LoadLevel(int i) { next = i; }
		public static void Quit() { quit = true; }
	}
	public static class Debug {
		public static void Log(object m) { Console.WriteLine(m); }
		public static void DrawRay(Vector3 o, Vector3 d, Color c) { }
	}
}

namespace UnityEngine.UI {
	public class Text : Component { public string text; }
	public class Image : Component { public Sprite sprite; }
	public class Button : Behaviour { }
}
