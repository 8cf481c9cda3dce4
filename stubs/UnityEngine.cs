// Stand-in for the Unity engine: only the members that the game's scripts and the start call.
// No renderer, sound or physics simulation: sounds, animations and spawns print a line, and
// Engine.Frame is the one frame loop.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine.SocialPlatforms;

namespace UnityEngine {
	public static class Engine {
		public static List<GameObject> scene = new List<GameObject>();
		public static System.Action<int> build;
		internal static int? pending;

		public static void Load(int level) {
			scene.Clear();
			build(level);
		}

		// Sets Time, Starts what has not started, Updates the active behaviours, then carries
		// out a pending LoadLevel.
		public static void Frame(float deltaTime) {
			Time.deltaTime = deltaTime;
			Time.time += deltaTime;
			foreach (var b in Object.FindObjectsOfType<MonoBehaviour>().Where(b => b.enabled && !b.started)) {
				b.started = true;
				b.Call("Start", null);
			}
			foreach (var b in Object.FindObjectsOfType<MonoBehaviour>().Where(b => b.enabled))
				b.Call("Update", null);
			if (pending is int level) {
				pending = null;
				Load(level);
			}
		}
	}

	public class Object {
		public string name;

		/// <summary>
		/// Only each object's own active flag is checked, so components under an inactive parent
		/// are still found, unlike Unity, which skips objects that are inactive in the hierarchy.
		/// </summary>
		public static T[] FindObjectsOfType<T>() {
			return Engine.scene.Where(g => g.activeSelf).SelectMany(g => g.components.OfType<T>()).ToArray();
		}

		// Clones a GameObject with its children and components; a field that points at a part
		// of the original points at the same part of the copy.
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) {
			var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			Clone((GameObject)original, map);
			foreach (var copy in map.Values)
				for (var t = copy.GetType(); t != null; t = t.BaseType)
					foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						if (f.GetValue(copy) is object v && map.TryGetValue(v, out var part))
							f.SetValue(copy, part);
			foreach (var t in map.Values.OfType<Transform>())
				t.children = t.children.ConvertAll(c => (Transform)map[c]);
			var clone = (GameObject)map[original];
			clone.transform.parent = null;
			clone.transform.position = position;
			clone.transform.rotation = rotation;
			Debug.Log("spawn " + original.name);
			return clone;
		}

		static void Clone(GameObject original, Dictionary<object, object> map) {
			var copy = (GameObject)original.MemberwiseClone();
			map[original] = copy;
			Engine.scene.Add(copy);
			copy.components = original.components.ConvertAll(c => (Component)(map[c] = c.MemberwiseClone()));
			foreach (var child in original.transform.children)
				Clone(child.gameObject, map);
		}

		/// <summary>
		/// The object and its children leave the scene at once, unlike Unity, which destroys at the
		/// end of the frame; a component argument fails the cast here, where Unity would remove
		/// just that component.
		/// </summary>
		public static void Destroy(Object obj) {
			var g = (GameObject)obj;
			g.transform.SetParent(null);
			Leave(g);
		}

		static void Leave(GameObject g) {
			Engine.scene.Remove(g);
			foreach (var child in g.transform.children)
				Leave(child.gameObject);
		}
	}

	public class GameObject : Object {
		public string tag = "Untagged";
		public int layer;
		public Transform transform;
		internal List<Component> components = new List<Component>();
		bool active = true;

		public GameObject(string name) {
			this.name = name;
			transform = AddComponent<Transform>();
			Engine.scene.Add(this);
		}

		public bool activeSelf => active;

		public void SetActive(bool value) => active = value;

		public T AddComponent<T>() where T : Component, new() {
			var c = new T { gameObject = this };
			components.Add(c);
			return c;
		}

		public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

		/// <summary>
		/// A name that no behaviour has is skipped silently, unlike Unity, whose default options
		/// log an error when nothing receives the message.
		/// </summary>
		public void SendMessage(string methodName, object value) {
			foreach (var b in components.OfType<MonoBehaviour>())
				b.Call(methodName, value);
		}

		/// <summary>
		/// Matches the plain name only; Unity also accepts a path with slashes.
		/// </summary>
		public static GameObject Find(string name) => Engine.scene.FirstOrDefault(g => g.active && g.name == name);

		public static GameObject FindWithTag(string tag) => Engine.scene.FirstOrDefault(g => g.active && g.tag == tag);
	}

	public class Component : Object {
		public GameObject gameObject;
		public Transform transform => gameObject.transform;
		public T GetComponent<T>() => gameObject.GetComponent<T>();
	}

	public class Behaviour : Component {
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour {
		internal bool started;

		internal void Call(string methodName, object value) {
			GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
				?.Invoke(this, value == null ? null : new[] { value });
		}
	}

	public class Transform : Component {
		public Transform parent;
		internal List<Transform> children = new List<Transform>();
		Vector3 local;
		public Vector3 localScale = new Vector3(1, 1, 1);
		public Quaternion rotation;

		public Vector3 position {
			// Only the parents' positions add up; rotation and scale are not applied, unlike
			// Unity's transform.
			get { return parent == null ? local : parent.position + local; }
			set { local = parent == null ? value : value - parent.position; }
		}

		public int childCount => children.Count;

		public void Translate(float x, float y, float z) => local = local + new Vector3(x, y, z);

		public void SetParent(Transform newParent) {
			var world = position;
			parent?.children.Remove(this);
			parent = newParent;
			parent?.children.Add(this);
			position = world;
		}

		public Transform FindChild(string name) => children.Find(c => c.gameObject.name == name);
	}

	public struct Vector2 {
		public float x, y;
		public Vector2(float x, float y) { this.x = x; this.y = y; }
		public override string ToString() => x.ToString("0.###") + " " + y.ToString("0.###");
	}

	public struct Vector3 {
		public float x, y, z;
		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
		public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
	}

	public struct Quaternion {
		/// <summary>
		/// Left all zero, unlike Unity's identity, whose w is 1.
		/// </summary>
		public static Quaternion identity;
	}

	public struct Color {
		public float r, g, b, a;
	}

	public struct Color32 {
		byte r, g, b, a;
		public Color32(byte r, byte g, byte b, byte a) { this.r = r; this.g = g; this.b = b; this.a = a; }
		public static implicit operator Color(Color32 c) => new Color { r = c.r / 255f, g = c.g / 255f, b = c.b / 255f, a = c.a / 255f };
	}

	public static class Time {
		public static float time, deltaTime;
	}

	public static class Random {
		static System.Random random = new System.Random();
		public static int Range(int min, int max) => random.Next(min, max);
		public static float Range(float min, float max) => min + (float)random.NextDouble() * (max - min);
	}

	public static class Debug {
		public static void Log(object message) => System.Console.WriteLine(message);
	}

	// Kept in a plain text file in the working directory, so that the values outlast the program.
	public static class PlayerPrefs {
		const string file = "PlayerPrefs.txt";
		static Dictionary<string, int> prefs;

		static Dictionary<string, int> Prefs => prefs ??= File.Exists(file)
			? File.ReadAllLines(file).Select(l => l.Split('=')).ToDictionary(p => p[0], p => int.Parse(p[1]))
			: new Dictionary<string, int>();

		public static int GetInt(string key) => Prefs.GetValueOrDefault(key);

		public static void SetInt(string key, int value) {
			Prefs[key] = value;
			File.WriteAllLines(file, Prefs.Select(p => p.Key + "=" + p.Value));
		}

		public static void DeleteAll() {
			Prefs.Clear();
			File.Delete(file);
		}
	}

	public static class Application {
		public static void OpenURL(string url) => Debug.Log("open " + url);

		// Carried out after the current frame.
		public static void LoadLevel(int index) => Engine.pending = index;
	}

	public enum ForceMode2D { Force, Impulse }

	public class Rigidbody2D : Component {
		public Vector2 velocity;
		public bool isKinematic;
		public float gravityScale;

		// A body of mass 1; Force acts over Unity's fixed step of 0.02 s.
		public void AddForce(Vector2 force, ForceMode2D mode) {
			if (isKinematic)
				return;
			var step = mode == ForceMode2D.Force ? 0.02f : 1f;
			velocity = new Vector2(velocity.x + force.x * step, velocity.y + force.y * step);
		}
	}

	public class Collider2D : Behaviour { }

	public class BoxCollider2D : Collider2D {
		public Vector2 size = new Vector2(1, 1);
	}

	public class Collision2D {
		public GameObject gameObject;
		public Collision2D(GameObject other) => gameObject = other;
		public Transform transform => gameObject.transform;
	}

	public static class Physics2D {
		// True when the segment crosses an enabled BoxCollider2D of an active object on a layer in the mask.
		public static bool Linecast(Vector2 start, Vector2 end, int layerMask) {
			return Object.FindObjectsOfType<BoxCollider2D>().Any(box => {
				if (!box.enabled || (layerMask & 1 << box.gameObject.layer) == 0)
					return false;
				Vector2 c = box.transform.position;
				float from = 0, to = 1;
				return Slab(start.x, end.x, c.x, box.size.x / 2, ref from, ref to)
					&& Slab(start.y, end.y, c.y, box.size.y / 2, ref from, ref to);
			});
		}

		static bool Slab(float a, float b, float centre, float half, ref float from, ref float to) {
			if (a == b)
				return System.Math.Abs(a - centre) <= half;
			float t1 = (centre - half - a) / (b - a), t2 = (centre + half - a) / (b - a);
			from = System.Math.Max(from, System.Math.Min(t1, t2));
			to = System.Math.Min(to, System.Math.Max(t1, t2));
			return from <= to;
		}
	}

	public static class LayerMask {
		static readonly string[] layers = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "", "Platform" };
		public static int NameToLayer(string name) => System.Array.IndexOf(layers, name);
	}

	public class AudioClip : Object { }

	public class AudioSource : Behaviour {
		public AudioClip clip;
		public float volume = 1, pitch = 1;
		public void Play() => Debug.Log("sound " + clip.name);
		public static void PlayClipAtPoint(AudioClip clip, Vector3 position) => Debug.Log("sound " + clip.name);
	}

	public class Animator : Behaviour {
		public void SetTrigger(string name) => Debug.Log(gameObject.name + ": " + name);
	}

	// A blank placeholder: a name, no art.
	public class Sprite : Object { }

	public class Material : Object {
		public Vector2 mainTextureOffset;
	}

	public class Renderer : Component {
		public Material material = new Material();
	}

	public class SpriteRenderer : Renderer {
		public Sprite sprite;
	}

	public static class Social {
		class Nobody : ILocalUser {
			public bool authenticated => false;
			public void Authenticate(System.Action<bool> callback) => callback(false);
		}

		public static ISocialPlatform Active { get; set; }
		public static ILocalUser localUser => Active == null ? new Nobody() : Active.localUser;
		public static void ReportScore(long score, string board, System.Action<bool> callback) => Active.ReportScore(score, board, callback);
	}
}

namespace UnityEngine.UI {
	public class Image : Behaviour {
		public Color color;
	}

	public class Button : Behaviour {
		public Image image => GetComponent<Image>();
	}

	public class Text : Behaviour {
		public string text;
	}
}

namespace UnityEngine.SocialPlatforms {
	public interface ILocalUser {
		bool authenticated { get; }
		void Authenticate(System.Action<bool> callback);
	}

	public interface ISocialPlatform {
		ILocalUser localUser { get; }
		void ReportScore(long score, string board, System.Action<bool> callback);
	}
}
