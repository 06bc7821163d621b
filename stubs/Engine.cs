// The host half of the engine stand-in: what Unity's player does around the scripts. It keeps the
// live objects and the prefab assets, builds the registered scenes, calls the scripts' messages,
// runs the frame loop at a fixed frame time with coroutines, Invoke, delayed Destroy and trigger
// physics, and takes the host's input (mouse, keys, focus). The example and the tests drive it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		internal class Pending { public MonoBehaviour owner; public string method; public Object target; public double due; }

		public static float frameTime = 1f / 60f;
		public static bool quit;
		public static NetworkReachability reachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		internal static string dataPath = Environment.GetEnvironmentVariable("GAME_DATA_DIR")
			?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".local/share/unity-stand-in");
		public static List<string> errors = new List<string>();

		internal static double time, realTime, levelLoadTime;
		internal static int frame;
		internal static List<GameObject> objects = new List<GameObject>(), assets = new List<GameObject>();
		internal static List<Coroutine> coroutines = new List<Coroutine>();
		internal static List<Pending> invokes = new List<Pending>();
		internal static Dictionary<string, Object> resources = new Dictionary<string, Object>();
		internal static string pendingLevel;
		internal static Vector3 mousePosition;
		internal static bool mouseDown, mouseHeld, mouseUp;
		internal static HashSet<KeyCode> keysUp = new HashSet<KeyCode>();

		static List<Pending> destroys = new List<Pending>();
		static List<Action> later = new List<Action>();
		static HashSet<GameObject> kept = new HashSet<GameObject>();
		static List<string> sceneNames = new List<string>();
		static Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		static HashSet<(int, int)> contacts = new HashSet<(int, int)>();
		static Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
		static bool building;

		public static IEnumerable<GameObject> Roots { get { return objects.Where(o => o.transform.parent == null).ToList(); } }

		// Destroys every object and forgets every scene, pending call, input and PlayerPrefs in memory; the tests start here.
		public static void Reset(string saveDir)
		{
			foreach (var o in objects.Concat(assets)) { o.destroyed = true; o.components.ForEach(c => c.destroyed = true); }
			objects.Clear(); assets.Clear(); kept.Clear(); coroutines.Clear(); invokes.Clear(); destroys.Clear();
			later.Clear(); sceneNames.Clear(); scenes.Clear(); resources.Clear(); contacts.Clear(); errors.Clear(); keysUp.Clear();
			time = realTime = levelLoadTime = 0; frame = 0; Time.timeScale = 1f;
			pendingLevel = null; quit = false; mouseDown = mouseHeld = mouseUp = false;
			dataPath = saveDir;
			PlayerPrefs.Forget();
			Screen.SetResolution(640, 960, false);
			CmBillingAndroid.answerPaid = false;
		}

		public static void RegisterScene(string name, Action build) { sceneNames.Add(name); scenes[name] = build; }
		public static void RegisterResource(string path, Object asset) { resources[path] = asset; }

		// Makes an object built in code into an asset, as a prefab is: it runs no script until instantiated.
		public static GameObject Prefab(GameObject go)
		{
			foreach (var o in Tree(go)) { objects.Remove(o); o.asset = true; assets.Add(o); }
			return go;
		}

		public static void LoadScene(string name)
		{
			foreach (var o in Roots) if (!kept.Contains(o)) DestroyNow(o);
			levelLoadTime = time;
			var before = new HashSet<GameObject>(objects);
			building = true;
			try { scenes[name](); }
			finally { building = false; }
			foreach (var o in objects.Where(o => !before.Contains(o)).ToList())
				foreach (var c in o.components.ToList()) Awaken(c);
			foreach (var b in Behaviours()) Call(b, "OnLevelWasLoaded", sceneNames.IndexOf(name));
		}

		public static void Step()
		{
			frame++;
			// Each frame advances scaled time by exactly frameTime times timeScale, unlike Unity,
			// whose deltaTime follows the measured frame duration. realTime likewise advances by
			// frameTime whatever the wall clock does.
			Time.deltaTime = frameTime * Time.timeScale;
			time += Time.deltaTime;
			realTime += frameTime;
			var now = later.ToList();
			later.Clear();
			now.ForEach(Run);
			foreach (var b in Behaviours().Where(b => !b.started)) { b.started = true; Call(b, "Start"); }
			Physics();
			foreach (var b in Behaviours().Where(b => b.started)) if (Runs(b)) Call(b, "Update");
			foreach (var p in invokes.Where(p => p.due <= time + 1e-6).ToList())
			{
				invokes.Remove(p);
				if (!p.owner.destroyed) Call(p.owner, p.method);
			}
			foreach (var co in coroutines.ToList())
			{
				if (co.done) continue;
				if (co.owner.destroyed || !co.owner.gameObject.activeInHierarchy) co.done = true;
				else if (co.frame != frame && co.resumeAt <= time + 1e-6) Advance(co);
			}
			coroutines.RemoveAll(c => c.done);
			foreach (var b in Behaviours()) if (Runs(b)) Call(b, "OnGUI");
			foreach (var p in destroys.Where(p => p.due <= time + 1e-6).ToList()) { destroys.Remove(p); DestroyNow(p.target); }
			mouseDown = mouseUp = false;
			keysUp.Clear();
			if (pendingLevel != null)
			{
				string level = pendingLevel;
				pendingLevel = null;
				LoadScene(level);
			}
		}

		public static void Run(float seconds)
		{
			for (int n = (int)Math.Round(seconds / frameTime); n > 0 && !quit; n--) Step();
		}

		public static void MouseDown(float x, float y) { mousePosition = new Vector3(x, y, 0f); mouseDown = mouseHeld = true; }
		public static void MouseMove(float x, float y) { mousePosition = new Vector3(x, y, 0f); }
		public static void MouseUp() { mouseUp = true; mouseHeld = false; }
		public static void KeyUp(KeyCode key) { keysUp.Add(key); }
		public static void Focus(bool focus) { foreach (var b in Behaviours()) Call(b, "OnApplicationFocus", focus); }

		internal static void Later(Action action) { later.Add(action); }

		internal static IEnumerable<T> Live<T>()
		{
			return objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components).Where(c => !c.destroyed).OfType<T>();
		}

		static List<MonoBehaviour> Behaviours() { return Live<MonoBehaviour>().Where(b => b.enabled && b.awoken).ToList(); }
		static bool Runs(MonoBehaviour b) { return !b.destroyed && b.enabled && b.gameObject.activeInHierarchy; }

		static IEnumerable<GameObject> Tree(GameObject go)
		{
			return new[] { go }.Concat(go.transform.children.ToList().SelectMany(c => Tree(c.gameObject)));
		}

		static void Run(Action action)
		{
			try { action(); }
			catch (Exception e) { Error(e); }
		}

		static void Error(Exception e)
		{
			Debug.LogError(e);
			errors.Add(e.ToString());
		}

		// Calls a script's message by name, public or not, as Unity does; an exception is logged and the frame goes on.
		internal static void Call(MonoBehaviour b, string name, object arg = null)
		{
			var key = (b.GetType(), name);
			if (!methods.TryGetValue(key, out var m))
			{
				for (var t = b.GetType(); m == null && t != null; t = t.BaseType)
					m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).FirstOrDefault(x => x.Name == name);
				methods[key] = m;
			}
			if (m == null) return;
			try { m.Invoke(b, m.GetParameters().Length == 0 ? null : new[] { arg }); }
			catch (TargetInvocationException e) { Error(e.InnerException); }
		}

		// Awake the first time a script's object is active, then OnEnable while it is enabled.
		internal static void Awaken(Component c)
		{
			var b = c as MonoBehaviour;
			// Unlike Unity, which runs Awake and OnEnable inside AddComponent on an active object,
			// nothing runs here while a scene builder is running. LoadScene awakens the new
			// components once the builder returns.
			if (b == null || building || b.gameObject.asset || !b.gameObject.activeInHierarchy) return;
			if (!b.awoken) { b.awoken = true; Call(b, "Awake"); }
			if (b.enabled && b.gameObject.activeInHierarchy) Call(b, "OnEnable");
		}

		internal static void Activate(GameObject go, bool on)
		{
			if (go.asset || building) return;
			foreach (var b in go.components.OfType<MonoBehaviour>().ToList())
			{
				if (on) Awaken(b);
				else if (b.awoken && b.enabled)
				{
					coroutines.ForEach(co => { if (co.owner == b) co.done = true; });
					Call(b, "OnDisable");
				}
			}
			foreach (var child in go.transform.children.ToList())
				if (child.gameObject.active) Activate(child.gameObject, on);
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			var co = new Coroutine { owner = owner, routine = routine };
			coroutines.Add(co);
			Advance(co);
			return co;
		}

		static void Advance(Coroutine co)
		{
			try
			{
				if (!co.routine.MoveNext()) { co.done = true; return; }
			}
			catch (Exception e) { co.done = true; Error(e); return; }
			co.frame = frame;
			var wait = co.routine.Current as WaitForSeconds;
			co.resumeAt = wait == null ? 0 : time + wait.seconds;
		}

		// A new overlap of two active colliders' boxes sends OnTriggerEnter to the scripts of both.
		static void Physics()
		{
			var cols = Live<Collider>().ToList();
			var now = new HashSet<(int, int)>();
			for (int i = 0; i < cols.Count; i++)
				for (int j = i + 1; j < cols.Count; j++)
				{
					// Here any two colliders on different objects trigger each other when their
					// bounds overlap. Unity sends trigger messages only when one collider is a
					// trigger and a Rigidbody is involved. No OnTriggerStay or OnTriggerExit is
					// ever sent here.
					if (cols[i].gameObject == cols[j].gameObject || !cols[i].bounds.Overlaps(cols[j].bounds)) continue;
					var key = (Math.Min(cols[i].id, cols[j].id), Math.Max(cols[i].id, cols[j].id));
					now.Add(key);
					if (contacts.Contains(key)) continue;
					Trigger(cols[i], cols[j]);
					Trigger(cols[j], cols[i]);
				}
			contacts = now;
		}

		static void Trigger(Collider self, Collider other)
		{
			foreach (var b in self.gameObject.components.OfType<MonoBehaviour>().ToList())
				if (Runs(b) && b.awoken) Call(b, "OnTriggerEnter", other);
		}

		internal static Object Clone(Object original)
		{
			if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
			var src = original as GameObject ?? ((Component)original).gameObject;
			var map = new Dictionary<Object, Object>();
			var copy = CloneTree(src, null, map);
			copy.name = src.name + "(Clone)";
			copy.transform.localPosition = src.transform.position;
			foreach (var c in map.Values.OfType<Component>().Where(c => !(c is Transform))) Remap(c, map);
			foreach (var o in Tree(copy)) foreach (var c in o.components.ToList()) Awaken(c);
			return map[original];
		}

		static GameObject CloneTree(GameObject src, Transform parent, Dictionary<Object, Object> map)
		{
			var go = new GameObject(src.name) { tag = src.tag, active = src.active };
			map[src] = go;
			map[src.transform] = go.transform;
			if (parent != null) go.transform.parent = parent;
			go.transform.localPosition = src.transform.localPosition;
			go.transform.localScale = src.transform.localScale;
			go.transform.eulerAngles = src.transform.eulerAngles;
			foreach (var c in src.components.Where(c => !(c is Transform) && !c.destroyed))
			{
				var k = (Component)c.Copy();
				k.gameObject = go;
				if (k is MonoBehaviour m) m.awoken = m.started = false;
				go.components.Add(k);
				map[c] = k;
			}
			foreach (var child in src.transform.children) CloneTree(child.gameObject, go.transform, map);
			return go;
		}

		// References to objects inside the original are pointed at their copies inside the clone.
		static void Remap(Component c, Dictionary<Object, Object> map)
		{
			for (var t = c.GetType(); t != typeof(Component); t = t.BaseType)
				foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					object v = f.GetValue(c);
					if (v is Object o && map.TryGetValue(o, out var n)) f.SetValue(c, n);
					else if (v is Object[] a && a.Any(e => (object)e != null && map.ContainsKey(e)))
					{
						var b = (Object[])a.Clone();
						for (int i = 0; i < b.Length; i++) if ((object)b[i] != null && map.TryGetValue(b[i], out var e)) b[i] = e;
						f.SetValue(c, b);
					}
				}
		}

		internal static void Destroy(Object obj, float t)
		{
			if (obj != null) destroys.Add(new Pending { target = obj, due = time + t });
		}

		static void DestroyNow(Object obj)
		{
			if (obj == null) return;
			if (obj is Component c)
			{
				if (c is MonoBehaviour b && b.awoken)
				{
					if (Runs(b)) Call(b, "OnDisable");
					Call(b, "OnDestroy");
				}
				c.destroyed = true;
				c.gameObject.components.Remove(c);
				return;
			}
			var go = (GameObject)obj;
			if (go.activeInHierarchy) Activate(go, false);
			var tree = Tree(go).ToList();
			foreach (var b in tree.SelectMany(o => o.components).OfType<MonoBehaviour>().Where(b => b.awoken).ToList()) Call(b, "OnDestroy");
			go.transform.parent = null;
			foreach (var o in tree)
			{
				o.destroyed = true;
				o.components.ForEach(k => k.destroyed = true);
				objects.Remove(o);
				kept.Remove(o);
			}
		}

		internal static void KeepOnLoad(Object target)
		{
			var t = (target as GameObject ?? ((Component)target).gameObject).transform;
			while (t.parent != null) t = t.parent;
			kept.Add(t.gameObject);
		}
	}
}
