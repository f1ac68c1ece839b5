// Stand-in for the Unity engine (UnityEngine), which is the game's host and is not rebuilt here.
// It holds only the members that the game's scripts call, with a plain frame loop, input that the host sets,
// messages called by name and 2D physics without collision detection. Host is the stand-in's own door for
// the program that plays Unity's part (example/): it registers the scenes, runs frames and delivers contacts.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static class Host
	{
		public static readonly Dictionary<int, Action> scenes = new Dictionary<int, Action>();
		public static readonly List<GameObject> objects = new List<GameObject>();
		public static Action afterPhysics;
		public static bool quit;
		internal static readonly List<Component> fresh = new List<Component>();
		internal static readonly List<(MonoBehaviour owner, string method, float due)> invokes = new List<(MonoBehaviour, string, float)>();
		internal static readonly List<(MonoBehaviour owner, IEnumerator routine)> routines = new List<(MonoBehaviour, IEnumerator)>();
		internal static int? nextScene;

		public static void Frame(float seconds)
		{
			Time.frameCount++;
			Begin();
			Time.deltaTime = seconds * Time.timeScale;
			Time.time += Time.deltaTime;
			if (Time.deltaTime > 0)
			{
				// FixedUpdate and the physics step run once per frame with that frame's scaled
				// time here, while Unity runs them zero or more times at a fixed timestep.
				Broadcast("FixedUpdate");
				foreach (var go in objects.ToArray())
					if (go.activeInHierarchy) go.GetComponent<Rigidbody2D>()?.Step(Time.deltaTime);
				afterPhysics?.Invoke();
			}
			Broadcast("Update");
			foreach (var r in routines.ToArray())
				if (r.owner.gameObject.destroyed || !r.routine.MoveNext()) routines.Remove(r);
			foreach (var i in invokes.ToArray())
			{
				if (i.owner.gameObject.destroyed) invokes.Remove(i);
				else if (Time.time >= i.due) { invokes.Remove(i); Call(i.owner, i.method); }
			}
			if (nextScene is int index)
			{
				nextScene = null;
				foreach (var go in objects.ToArray())
					if (!go.persistent) { go.destroyed = true; objects.Remove(go); }
				scenes[index]();
				Begin();
			}
		}

		// Awake on every new component, then Start.
		static void Begin()
		{
			while (fresh.Count > 0)
			{
				var batch = fresh.ToArray();
				fresh.Clear();
				// Awake and Start are called here even on inactive objects, and AddComponent
				// defers Awake until this point, while Unity calls Awake during AddComponent and
				// waits for activation.
				foreach (var c in batch) Call(c, "Awake");
				foreach (var c in batch) Call(c, "Start");
			}
		}

		// Delivers a message (OnCollisionEnter2D, OnTriggerEnter2D, ...) to every component of the object.
		public static void Send(GameObject target, string message, object argument)
		{
			foreach (var c in target.components.ToArray()) Call(c, message, argument);
		}

		// A fresh start: no objects, prefs, time, input or SDK subscribers.
		public static void Reset()
		{
			foreach (var go in objects) go.destroyed = true;
			objects.Clear(); fresh.Clear(); invokes.Clear(); routines.Clear();
			nextScene = null; afterPhysics = null; quit = false;
			PlayerPrefs.saved.Clear();
			Time.time = 0; Time.timeScale = 1;
			Input.touchCount = 0; Input.mouseButton = false; Input.keyDown = null;
			foreach (var type in typeof(Host).Assembly.GetTypes())
				foreach (var f in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
					if (typeof(Delegate).IsAssignableFrom(f.FieldType) && !f.IsInitOnly && !type.ContainsGenericParameters) f.SetValue(null, null);
		}

		static void Broadcast(string message)
		{
			foreach (var go in objects.ToArray())
				if (go.activeInHierarchy)
					foreach (var c in go.components.ToArray()) Call(c, message);
		}

		static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
		static void Call(Component c, string message, params object[] args)
		{
			if (!methods.TryGetValue((c.GetType(), message), out var m))
				methods[(c.GetType(), message)] = m = c.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			// A method whose parameter count differs from the arguments is skipped, so a
			// parameterless OnCollisionEnter2D gets no call here, though Unity would call it.
			if (m != null && m.GetParameters().Length == args.Length) m.Invoke(c, BindingFlags.DoNotWrapExceptions, null, args, null);
		}
	}

	public class HideInInspector : Attribute { }

	public class Object
	{
		public string name;

		public static Object[] FindObjectsOfType(Type type)
		{
			var found = new List<Object>();
			foreach (var go in Host.objects)
				if (go.activeInHierarchy) found.AddRange(go.components.FindAll(type.IsInstanceOfType));
			var result = (Object[])Array.CreateInstance(type, found.Count);
			found.CopyTo(result);
			return result;
		}

		public static void DontDestroyOnLoad(Object target)
		{
			((target as Component)?.gameObject ?? (GameObject)target).persistent = true;
		}
	}

	public class GameObject : Object
	{
		public string tag = "Untagged";
		public int layer;
		public bool activeSelf { get; private set; } = true;
		public readonly Transform transform;
		internal readonly List<Component> components = new List<Component>();
		internal bool persistent, destroyed;

		public GameObject(string name)
		{
			this.name = name;
			transform = AddComponent<Transform>();
			Host.objects.Add(this);
		}

		public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
		/// <summary>
		/// No OnEnable or OnDisable is sent here, unlike Unity's SetActive.
		/// </summary>
		public void SetActive(bool value) { activeSelf = value; }
		public bool CompareTag(string value) => tag == value;
		public Component GetComponent(Type type) => components.Find(type.IsInstanceOfType);
		public T GetComponent<T>() where T : class => GetComponent(typeof(T)) as T;

		public T AddComponent<T>() where T : Component, new()
		{
			var c = new T { gameObject = this };
			components.Add(c);
			Host.fresh.Add(c);
			return c;
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;
		public string tag { get => gameObject.tag; set => gameObject.tag = value; }
		public bool CompareTag(string value) => gameObject.CompareTag(value);
		public T GetComponent<T>() where T : class => gameObject.GetComponent<T>();
	}

	// No rotation and no offset from a parent: localPosition is the position.
	public class Transform : Component
	{
		public Vector3 position;
		public Vector3 localScale = new Vector3(1, 1, 1);
		public Transform parent;
		public Vector3 localPosition => position;
		public Vector3 up => new Vector3(0, 1, 0);
		public Vector3 right => new Vector3(1, 0, 0);
	}

	public class MonoBehaviour : Component
	{
		public void Invoke(string methodName, float time) => Host.invokes.Add((this, methodName, Time.time + time));

		public void StartCoroutine(IEnumerator routine)
		{
			if (routine.MoveNext()) Host.routines.Add((this, routine));
		}
	}

	public static class Time
	{
		public static float deltaTime, time, timeScale = 1;
		public static int frameCount;
	}

	namespace SceneManagement
	{
		public static class SceneManager
		{
			public static void LoadScene(int sceneBuildIndex) { Host.nextScene = sceneBuildIndex; }
		}
	}

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
	public enum KeyCode { Escape = 27 }
	public struct Touch { public TouchPhase phase; }

	// The host sets the state of the input for each frame.
	public static class Input
	{
		public static int touchCount;
		public static TouchPhase touchPhase;
		public static Vector3 mousePosition;
		public static bool mouseButton;
		public static KeyCode? keyDown;
		/// <summary>
		/// The index and the button are ignored here; Unity reads the given touch or button and
		/// throws for a touch index out of range.
		/// </summary>
		public static Touch GetTouch(int index) => new Touch { phase = touchPhase };
		public static bool GetMouseButton(int button) => mouseButton;
		public static bool GetKeyDown(KeyCode key) => keyDown == key;
	}

	// Kept in memory for the life of the process.
	public static class PlayerPrefs
	{
		public static readonly SortedDictionary<string, object> saved = new SortedDictionary<string, object>();
		public static int GetInt(string key, int defaultValue = 0) => saved.TryGetValue(key, out var v) && v is int i ? i : defaultValue;
		public static float GetFloat(string key, float defaultValue = 0) => saved.TryGetValue(key, out var v) && v is float f ? f : defaultValue;
		public static string GetString(string key, string defaultValue = "") => saved.TryGetValue(key, out var v) && v is string s ? s : defaultValue;
		public static void SetInt(string key, int value) { saved[key] = value; }
		public static void SetFloat(string key, float value) { saved[key] = value; }
		public static void SetString(string key, string value) { saved[key] = value; }
	}

	public static class Application
	{
		// The app id of the player settings.
		public static string bundleIdentifier = "com.example.kingkongadventure";
		/// <summary>
		/// Only prints the link here, where Unity opens it.
		/// </summary>
		public static void OpenURL(string url) { Console.WriteLine("open " + url); }
		public static void Quit() { Console.WriteLine("quit"); Host.quit = true; }
	}

	public static class Mathf
	{
		public const float Rad2Deg = (float)(180 / Math.PI);
		public static int CeilToInt(float f) => (int)Math.Ceiling(f);
		public static float Atan(float f) => (float)Math.Atan(f);
		public static float Acos(float f) => (float)Math.Acos(f);
	}

	public static class Random
	{
		static readonly System.Random generator = new System.Random();
		public static int Range(int min, int max) => generator.Next(min, max);
	}

	public struct Vector2
	{
		public float x, y;
		public Vector2(float x, float y) { this.x = x; this.y = y; }
		public static Vector2 zero => new Vector2(0, 0);
		public static Vector2 down => new Vector2(0, -1);
		public float magnitude => (float)Math.Sqrt(x * x + y * y);
		public void Normalize() { float m = magnitude; this = m > 1e-5f ? new Vector2(x / m, y / m) : zero; }
		public static float Dot(Vector2 a, Vector2 b) => a.x * b.x + a.y * b.y;
		public static Vector2 Scale(Vector2 a, Vector2 b) => new Vector2(a.x * b.x, a.y * b.y);
		public static Vector2 operator +(Vector2 a, Vector2 b) => new Vector2(a.x + b.x, a.y + b.y);
		public static Vector2 operator -(Vector2 a, Vector2 b) => new Vector2(a.x - b.x, a.y - b.y);
		// Vector2 - Vector3 is ambiguous in Unity; this one makes PlayerHealth's contact - position a Vector3.
		public static Vector3 operator -(Vector2 a, Vector3 b) => (Vector3)a - b;
		public static Vector2 operator *(Vector2 a, float d) => new Vector2(a.x * d, a.y * d);
		public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
		public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
	}

	public struct Vector3
	{
		public float x, y, z;
		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		public static Vector3 zero => new Vector3(0, 0, 0);
		public float magnitude => (float)Math.Sqrt(x * x + y * y + z * z);
		public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
		public static Vector3 operator -(Vector3 a) => new Vector3(-a.x, -a.y, -a.z);
		public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);

		// In degrees.
		public static float Angle(Vector3 from, Vector3 to)
		{
			float lengths = from.magnitude * to.magnitude;
			if (lengths < 1e-15f) return 0;
			return (float)(Math.Acos(Math.Clamp((from.x * to.x + from.y * to.y + from.z * to.z) / lengths, -1, 1)) * Mathf.Rad2Deg);
		}

		public static Vector3 Lerp(Vector3 a, Vector3 b, float t) => a + (b - a) * Math.Clamp(t, 0, 1);
		public override string ToString() => $"({x:0.##}, {y:0.##}, {z:0.##})";
	}

	public class AudioClip : Object
	{
		public AudioClip(string name) { this.name = name; }
	}

	public class RuntimeAnimatorController : Object
	{
		public RuntimeAnimatorController(string name) { this.name = name; }
	}

	public class AudioSource : Component
	{
		public float volume = 1;
		public AudioClip clip;
		/// <summary>
		/// Play and PlayOneShot only print the clip name, ignoring volume, and a null clip throws
		/// here, while Unity plays sound and does not throw for null.
		/// </summary>
		public void Play() { PlayOneShot(clip); }
		public void Stop() { }
		public void PlayOneShot(AudioClip clip) { Console.WriteLine("sound " + clip.name); }
	}

	// Keeps its parameters so that they can be read back.
	public class Animator : Component
	{
		public RuntimeAnimatorController runtimeAnimatorController;
		public readonly SortedDictionary<string, object> parameters = new SortedDictionary<string, object>();
		public void SetBool(string name, bool value) { parameters[name] = value; }
		/// <summary>
		/// A trigger stays true here, while Unity resets it once a transition uses it.
		/// </summary>
		public void SetTrigger(string name) { parameters[name] = true; }
		public void SetInteger(string name, int value) { parameters[name] = value; }
	}

	public class ParticleSystem : Component
	{
		public void Play() { }
	}

	[Flags]
	public enum RigidbodyConstraints2D { None = 0, FreezePositionX = 1, FreezePositionY = 2, FreezeRotation = 4, FreezeAll = 7 }

	public class Rigidbody2D : Component
	{
		public Vector2 velocity;
		public float gravityScale = 1, mass = 1;
		public RigidbodyConstraints2D constraints;

		public void AddForce(Vector2 force) { velocity += force * (Time.deltaTime / mass); }

		internal void Step(float step)
		{
			velocity.y -= 9.81f * gravityScale * step;
			if ((constraints & RigidbodyConstraints2D.FreezePositionX) != 0) velocity.x = 0;
			if ((constraints & RigidbodyConstraints2D.FreezePositionY) != 0) velocity.y = 0;
			transform.position += (Vector3)(velocity * step);
		}
	}

	public class Collider2D : Component
	{
		public bool isTrigger;
	}

	public class BoxCollider2D : Collider2D
	{
		public Vector2 size = new Vector2(1, 1);
	}

	public struct ContactPoint2D { public Vector2 point; }

	public class Collision2D
	{
		public readonly GameObject gameObject;
		public readonly ContactPoint2D[] contacts;
		public Collision2D(GameObject other, Vector2 point) { gameObject = other; contacts = new[] { new ContactPoint2D { point = point } }; }
	}
}
