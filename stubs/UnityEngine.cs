// Stand-in for the Unity engine's scripting API (UnityEngine): plain objects, components and
// messages as Unity runs them, with nothing drawn or heard. Engine (Engine.cs) runs the frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
	public class Object
	{
		static int nextId;
		internal int id = ++nextId;
		internal bool destroyed;
		string objectName = "";

		// A component's name is its GameObject's, as in Unity.
		public string name
		{
			get { return this is Component c && c.gameObject != null ? c.gameObject.name : objectName; }
			set { if (this is Component c && c.gameObject != null) c.gameObject.name = value; else objectName = value; }
		}

		public static bool operator ==(Object a, Object b)
		{
			bool an = (object)a == null || a.destroyed, bn = (object)b == null || b.destroyed;
			return an || bn ? an && bn : ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return o != null; }
		/// <summary>
		/// Equals compares references only, so a destroyed object does not equal null here, unlike
		/// Unity, whose Equals follows the same rule as ==.
		/// </summary>
		public override bool Equals(object o) { return ReferenceEquals(this, o); }
		public override int GetHashCode() { return id; }
		internal Object Copy() { var c = (Object)MemberwiseClone(); c.id = ++nextId; return c; }

		public static Object Instantiate(Object original) { return Engine.Clone(original); }
		public static T Instantiate<T>(T original) where T : Object { return (T)Engine.Clone(original); }
		public static void Destroy(Object obj, float t = 0f) { Engine.Destroy(obj, t); }
		public static void DestroyObject(Object obj, float t = 0f) { Engine.Destroy(obj, t); }
		public static void DontDestroyOnLoad(Object target) { Engine.KeepOnLoad(target); }
	}

	public sealed class GameObject : Object
	{
		public string tag = "Untagged";
		internal bool active = true, asset;
		internal List<Component> components = new List<Component>();
		public Transform transform { get; }
		public bool activeSelf { get { return active; } }
		public bool activeInHierarchy { get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }

		public GameObject(string name = "New Game Object")
		{
			this.name = name;
			transform = new Transform { gameObject = this };
			components.Add(transform);
			Engine.objects.Add(this);
		}

		public T GetComponent<T>() { return components.Where(c => !c.destroyed).OfType<T>().FirstOrDefault(); }
		internal List<Component> GetComponents() { return components.Where(c => !c.destroyed).ToList(); }

		public T AddComponent<T>() where T : Component, new()
		{
			var c = new T { gameObject = this };
			components.Add(c);
			Engine.Awaken(c);
			return c;
		}

		public void SetActive(bool value)
		{
			if (active == value) return;
			bool was = activeInHierarchy;
			active = value;
			if (was != activeInHierarchy) Engine.Activate(this, value);
		}

		public static GameObject Find(string name)
		{
			// This matches the whole name only, while Unity also accepts a path with slashes.
			return Engine.objects.FirstOrDefault(o => o.name == name && o.activeInHierarchy);
		}

		public void SendMessage(string methodName, object value)
		{
			foreach (var b in components.OfType<MonoBehaviour>().ToList()) Engine.Call(b, methodName, value);
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
		public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, started;

		public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine); }
		public void StopCoroutine(Coroutine routine) { if (routine != null) routine.done = true; }
		public void Invoke(string methodName, float time) { Engine.invokes.Add(new Engine.Pending { owner = this, method = methodName, due = Engine.time + time }); }
		public void CancelInvoke() { Engine.invokes.RemoveAll(i => i.owner == this); }
	}

	public class YieldInstruction { }

	public class WaitForSeconds : YieldInstruction
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal double resumeAt;
		internal int frame;
		internal bool done;
	}

	public class Transform : Component
	{
		Transform parentTransform;
		internal List<Transform> children = new List<Transform>();
		public Vector3 localPosition;
		public Vector3 localScale = Vector3.one;
		public Vector3 eulerAngles;

		public Transform parent
		{
			get { return parentTransform; }
			set
			{
				Vector3 pos = position;
				if (parentTransform != null) parentTransform.children.Remove(this);
				parentTransform = value;
				if (value != null) value.children.Add(this);
				position = pos;
			}
		}

		public Vector3 lossyScale { get { return parentTransform == null ? localScale : Vector3.Scale(parentTransform.lossyScale, localScale); } }

		public Vector3 position
		{
			// Rotation is ignored here, while Unity also applies the parent's rotation: a parent
			// at (1, 0) with scale 2 and a local position of (3, 1) gives (7, 2).
			get { return parentTransform == null ? localPosition : parentTransform.position + Vector3.Scale(parentTransform.lossyScale, localPosition); }
			set
			{
				if (parentTransform == null) { localPosition = value; return; }
				Vector3 s = parentTransform.lossyScale, d = value - parentTransform.position;
				localPosition = new Vector3(d.x / s.x, d.y / s.y, d.z / s.z);
			}
		}

		public int childCount { get { return children.Count; } }
		public Transform GetChild(int index) { return children[index]; }
	}

	public class Collider : Component
	{
		public Vector3 size = Vector3.one;

		internal Bounds bounds { get { return new Bounds(transform.position, Vector3.Scale(size, transform.lossyScale)); } }
	}

	public class Camera : Behaviour
	{
		public float orthographicSize = 4.8f;
		public static Camera main { get { return Engine.Live<Camera>().FirstOrDefault(c => c.gameObject.tag == "MainCamera"); } }
		public float pixelWidth { get { return Screen.width; } }
		public float pixelHeight { get { return Screen.height; } }
		float unitsPerPixel { get { return 2f * orthographicSize / pixelHeight; } }

		/// <summary>
		/// The camera is treated as orthographic, looking along +z with no rotation, while Unity
		/// also handles perspective and rotated cameras.
		/// </summary>
		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			Vector3 c = transform.position;
			return new Vector3((p.x - c.x) / unitsPerPixel + pixelWidth / 2f, (p.y - c.y) / unitsPerPixel + pixelHeight / 2f, p.z - c.z);
		}

		public Vector3 ScreenToWorldPoint(Vector3 p)
		{
			Vector3 c = transform.position;
			return new Vector3((p.x - pixelWidth / 2f) * unitsPerPixel + c.x, (p.y - pixelHeight / 2f) * unitsPerPixel + c.y, p.z + c.z);
		}
	}

	public static class Time
	{
		public static float timeScale = 1f;
		public static float deltaTime { get; internal set; }
		public static float unscaledDeltaTime { get { return Engine.frameTime; } }
		public static float time { get { return (float)Engine.time; } }
		public static float timeSinceLevelLoad { get { return (float)(Engine.time - Engine.levelLoadTime); } }
	}

	public enum KeyCode { None, Escape }
	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch
	{
		public TouchPhase phase;
		public Vector2 position;
	}

	public static class Input
	{
		public static Vector3 mousePosition { get { return Engine.mousePosition; } }
		/// <summary>
		/// No touches are ever reported here, unlike Unity on touch devices.
		/// </summary>
		public static int touchCount { get { return 0; } }
		public static Touch[] touches { get { return new Touch[0]; } }
		public static bool GetKeyUp(KeyCode key) { return Engine.keysUp.Contains(key); }
		/// <summary>
		/// Only Fire1 is known, as the left mouse button, and other names give false here, while
		/// Unity throws for a button that is not set up.
		/// </summary>
		public static bool GetButtonDown(string buttonName) { return buttonName == "Fire1" && Engine.mouseDown; }
		public static bool GetMouseButtonDown(int button) { return button == 0 && Engine.mouseDown; }
		public static bool GetMouseButton(int button) { return button == 0 && Engine.mouseHeld; }
	}

	public static class GUI
	{
		// GUI rects run down from the top of the screen; a click released inside one hits it.
		public static bool Button(Rect position, string text)
		{
			return Engine.mouseUp && position.Contains(new Vector2(Engine.mousePosition.x, Screen.height - Engine.mousePosition.y));
		}
	}

	public static class Screen
	{
		public static int width { get; private set; } = 640;
		public static int height { get; private set; } = 960;
		public static int sleepTimeout;
		/// <summary>
		/// The new size applies at once here, while Unity applies it at the end of the frame.
		/// </summary>
		public static void SetResolution(int width, int height, bool fullscreen) { Screen.width = width; Screen.height = height; }
	}

	public enum RuntimePlatform { LinuxPlayer, IPhonePlayer, Android }
	public enum SystemLanguage { Chinese, ChineseSimplified, ChineseTraditional, English }
	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

	public static class Application
	{
		public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }
		public static SystemLanguage systemLanguage
		{
			get { return (Environment.GetEnvironmentVariable("LANG") ?? "").StartsWith("zh") ? SystemLanguage.Chinese : SystemLanguage.English; }
		}
		public static NetworkReachability internetReachability { get { return Engine.reachability; } }
		public static string persistentDataPath { get { Directory.CreateDirectory(Engine.dataPath); return Engine.dataPath; } }
		public static void LoadLevel(string name) { Engine.pendingLevel = name; }
		public static void Quit() { PlayerPrefs.Save(); Engine.quit = true; }
	}

	// Kept as JSON in persistentDataPath/PlayerPrefs.json, written on Save and on Quit.
	public static class PlayerPrefs
	{
		static Dictionary<string, string> prefs;
		static string file { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }
		static Dictionary<string, string> All
		{
			get { return prefs ??= File.Exists(file) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(file)) : new Dictionary<string, string>(); }
		}
		internal static void Forget() { prefs = null; }

		/// <summary>
		/// A stored value that is not a number makes int.Parse throw here, while Unity returns the
		/// default when the key holds another type.
		/// </summary>
		public static int GetInt(string key, int defaultValue = 0) { return All.TryGetValue(key, out var v) ? int.Parse(v) : defaultValue; }
		public static void SetInt(string key, int value) { All[key] = value.ToString(); }
		public static string GetString(string key, string defaultValue = "") { return All.TryGetValue(key, out var v) ? v : defaultValue; }
		public static void SetString(string key, string value) { All[key] = value; }
		public static void Save() { File.WriteAllText(file, JsonSerializer.Serialize(All)); }
	}

	public static class Resources
	{
		public static Object Load(string path) { return Engine.resources.TryGetValue(path, out var o) ? o : null; }
		public static T[] FindObjectsOfTypeAll<T>() { return Engine.objects.Concat(Engine.assets).SelectMany(o => o.components).Where(c => !c.destroyed).OfType<T>().ToArray(); }
	}

	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine(message); }
		public static void LogError(object message) { Console.WriteLine("ERROR: " + message); }
	}

	public static class Random
	{
		internal static System.Random rng = new System.Random();
		public static void InitState(int seed) { rng = new System.Random(seed); }
		/// <summary>
		/// A max at or below min gives min here, while Unity gives min only when the two are equal
		/// and otherwise picks a number between them.
		/// </summary>
		public static int Range(int min, int max) { return max <= min ? min : rng.Next(min, max); }
		public static float Range(float min, float max) { return min + (float)rng.NextDouble() * (max - min); }
	}

	public static class Mathf
	{
		public static float Min(float a, float b) { return a < b ? a : b; }
		public static float Max(float a, float b) { return a > b ? a : b; }
		public static int Max(int a, int b) { return a > b ? a : b; }
		public static float Clamp(float v, float min, float max) { return v < min ? min : v > max ? max : v; }
		public static int CeilToInt(float f) { return (int)Math.Ceiling(f); }
	}
}
