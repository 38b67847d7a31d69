// Stand-in for the Unity engine: the frame loop, script lifecycle, coroutines, Invoke, time, scene loading and Resources.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Time
	{
		public static float deltaTime { get; internal set; } = 1f / 30f;
		public static float smoothDeltaTime { get; internal set; } = 1f / 30f;
		public static float unscaledDeltaTime { get; internal set; } = 1f / 30f;
		public static float time { get; internal set; }
		public static float realtimeSinceStartup { get; internal set; }
		public static int frameCount { get; internal set; }
		public static float timeScale { get; set; } = 1f;
	}

	public sealed class WaitForSeconds { internal float m_seconds; public WaitForSeconds(float seconds) { m_seconds = seconds; } }

	public sealed class Coroutine
	{
		internal MonoBehaviour m_owner;
		internal IEnumerator m_root;
		internal readonly Stack<IEnumerator> m_stack = new Stack<IEnumerator>();
		internal bool m_done;
		internal object m_wait;
		internal float m_until;
	}

	public static class Resources
	{
		public static Object Load(string path) { return Load(path, typeof(Object)); }
		public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }
		public static Object Load(string path, Type type)
		{
			if (StandIn.Engine.s_prefabBuilders.TryGetValue(path, out Func<GameObject> l_build))
			{
				if (!StandIn.Engine.s_prefabs.TryGetValue(path, out GameObject l_prefab))
				{
					StandIn.Engine.s_buildingPrefab++;
					try { l_prefab = l_build(); } finally { StandIn.Engine.s_buildingPrefab--; }
					StandIn.Engine.FillPlaceholders(new[] { l_prefab }, true);
					StandIn.Engine.s_prefabs[path] = l_prefab;
				}
				return typeof(Component).IsAssignableFrom(type) ? l_prefab.GetComponent(type) : l_prefab;
			}
			// Apart from registered prefabs, only text files in a Resources folder beside the
			// program load, and each call makes a new TextAsset. Anything else gives null. Unity
			// loads assets of every kind from its Resources folders and hands back the same object
			// while it stays loaded.
			string l_base = Path.Combine(AppContext.BaseDirectory, "Resources", path);
			foreach (string l_ext in new[] { "", ".txt", ".json", ".bytes", ".xml", ".csv" })
				if (File.Exists(l_base + l_ext) && type.IsAssignableFrom(typeof(TextAsset))) return new TextAsset(File.ReadAllText(l_base + l_ext)) { name = Path.GetFileName(path) };
			return null;
		}
	}
}

namespace UnityEngine.SceneManagement
{
	public static class SceneManager
	{
		/// <summary>
		/// A load asked for during Engine.Step happens once that frame ends, and one asked for
		/// outside Step happens at once. Unity's LoadScene always finishes only in the next frame.
		/// </summary>
		public static void LoadScene(string sceneName) { StandIn.Engine.RequestLoad(sceneName); }
	}
}

namespace UnityEngine.StandIn
{
	/// <summary>The host's and tests' entry to the stand-in: scene and prefab registration and the frame loop.</summary>
	public static class Engine
	{
		internal static readonly List<GameObject> s_objects = new List<GameObject>();
		internal static readonly List<MonoBehaviour> s_behaviours = new List<MonoBehaviour>();
		static readonly List<MonoBehaviour> s_renderers = new List<MonoBehaviour>();   // those with OnRenderImage
		internal static readonly List<Coroutine> s_coroutines = new List<Coroutine>();
		internal static readonly List<Invocation> s_invokes = new List<Invocation>();
		static readonly List<KeyValuePair<Object, float>> s_toDestroy = new List<KeyValuePair<Object, float>>();
		static readonly Dictionary<string, Action> s_sceneBuilders = new Dictionary<string, Action>();
		internal static readonly Dictionary<string, Func<GameObject>> s_prefabBuilders = new Dictionary<string, Func<GameObject>>();
		internal static readonly Dictionary<string, GameObject> s_prefabs = new Dictionary<string, GameObject>();
		static readonly Dictionary<string, MethodInfo> s_methods = new Dictionary<string, MethodInfo>();
		internal static int s_buildingPrefab;
		static int s_deferLifecycle;
		static string s_pendingScene;
		static bool s_inFrame;

		internal class Invocation { internal MonoBehaviour m_owner; internal string m_method; internal float m_due; internal float m_rate; }

		public static string CurrentScene { get; private set; }
		/// <summary>Exceptions thrown by the game's scripts (Unity logs them and goes on).</summary>
		public static readonly List<Exception> Errors = new List<Exception>();
		public static IEnumerable<GameObject> SceneObjects { get { return s_objects.Where(g => !g.m_destroyed).ToArray(); } }

		public static void RegisterScene(string name, Action build) { s_sceneBuilders[name] = build; }
		public static void RegisterPrefab(string path, Func<GameObject> build) { s_prefabBuilders[path] = build; s_prefabs.Remove(path); }

		public static void Reset()
		{
			foreach (GameObject l_go in s_objects) { l_go.m_destroyed = true; foreach (Component l_c in l_go.m_components) l_c.m_destroyed = true; }
			s_objects.Clear(); s_behaviours.Clear(); s_renderers.Clear(); s_coroutines.Clear(); s_invokes.Clear(); s_toDestroy.Clear();
			s_sceneBuilders.Clear(); s_prefabBuilders.Clear(); s_prefabs.Clear(); Errors.Clear();
			s_pendingScene = null; CurrentScene = null; s_inFrame = false; s_deferLifecycle = 0; s_buildingPrefab = 0;
			Time.time = Time.realtimeSinceStartup = 0f;
			Time.timeScale = 1f; Time.frameCount = 0;
			Time.deltaTime = Time.smoothDeltaTime = Time.unscaledDeltaTime = 1f / 30f;
			PlayerPrefs.ResetCache();
			InputFeed.Clear();
			Physics.gravity = new Vector3(0f, -9.81f, 0f);
		}

		public static void LoadScene(string name) { RequestLoad(name); }
		internal static void RequestLoad(string name)
		{
			if (s_inFrame) s_pendingScene = name;
			else DoLoad(name);
		}
		static void DoLoad(string name)
		{
			// An unregistered name throws here; Unity instead logs an error for a scene it cannot
			// load and loads nothing.
			if (!s_sceneBuilders.TryGetValue(name, out Action l_build)) throw new ArgumentException("No scene registered under " + name);
			foreach (GameObject l_go in s_objects.ToArray()) if (!l_go.m_destroyed && l_go.transform.parent == null && !l_go.m_dontDestroy) DestroyNow(l_go);
			CurrentScene = name;
			var l_before = new HashSet<GameObject>(s_objects);
			s_deferLifecycle++;
			try { Guard(l_build); }
			finally { s_deferLifecycle--; }
			var l_built = s_objects.Where(g => !l_before.Contains(g)).ToList();
			FillPlaceholders(l_built, false);
			foreach (GameObject l_go in s_objects.Where(g => !l_before.Contains(g)).ToList()) WakeObject(l_go);
		}

		public static void Step(float dt = 1f / 30f)
		{
			s_inFrame = true;
			try
			{
				Time.unscaledDeltaTime = dt;
				// Real time here moves only by each Step's dt, not by the wall clock as in Unity,
				// so it stands still between steps.
				Time.realtimeSinceStartup += dt;
				Time.deltaTime = dt * Time.timeScale;
				// No smoothing: smoothDeltaTime is just this frame's deltaTime, whereas Unity
				// averages it over recent frames.
				Time.smoothDeltaTime = Time.deltaTime;
				Time.time += Time.deltaTime;
				Time.frameCount++;
				for (int l_pass = 0; l_pass < 5; l_pass++)
				{
					var l_pending = s_behaviours.Where(b => !b.m_started && b.m_awoken && !b.m_destroyed && b.isActiveAndEnabled).ToList();
					if (l_pending.Count == 0) break;
					foreach (MonoBehaviour l_b in l_pending) if (!l_b.m_started && !l_b.m_destroyed && l_b.isActiveAndEnabled) { l_b.m_started = true; Message(l_b, "Start"); }
				}
				// FixedUpdate and physics run exactly once per Step with the frame's scaled
				// deltaTime, not at Unity's fixed timestep, where they may run several times or
				// not at all in a frame. As in Unity, they are skipped while timeScale is 0.
				if (Time.deltaTime > 0f) { ForRunning("FixedUpdate"); Physics.Step(Time.deltaTime); }
				ForRunning("Update");
				RunInvokes();
				RunCoroutines();
				ForRunning("LateUpdate");
				RenderImages();
				GUI.drawn.Clear();
				ForRunning("OnGUI");
				RunDestroys();
				Input.EndFrame();
			}
			finally { s_inFrame = false; }
			if (s_pendingScene != null) { string l_name = s_pendingScene; s_pendingScene = null; DoLoad(l_name); }
		}

		/// <summary>Sends a message to every running behaviour (the host sends OnApplicationPause so).</summary>
		public static void ForRunning(string message, object arg = null)
		{
			foreach (MonoBehaviour l_b in s_behaviours.ToArray())
				if (l_b.m_started && !l_b.m_destroyed && l_b.isActiveAndEnabled) Message(l_b, message, arg);
		}

		// The behaviours of each enabled camera get OnRenderImage with stand-in screen images; nothing is drawn.
		static readonly RenderTexture s_source = new RenderTexture(Screen.width, Screen.height, 24);
		static readonly RenderTexture s_destination = new RenderTexture(Screen.width, Screen.height, 0);
		static void RenderImages()
		{
			foreach (MonoBehaviour l_b in s_renderers.ToArray())
			{
				Camera l_cam = l_b.GetComponent<Camera>();
				if (!l_b.m_started || l_b.m_destroyed || !l_b.isActiveAndEnabled || l_cam == null || !l_cam.enabled) continue;
				try { FindMethod(l_b.GetType(), "OnRenderImage", 2).Invoke(l_b, new object[] { s_source, s_destination }); }
				catch (TargetInvocationException e) { Report(e.InnerException); }
			}
		}

		// ---- messages by name ----
		static MethodInfo FindMethod(Type t, string name, int args)
		{
			string l_key = t.FullName + "." + name + "/" + args;
			if (s_methods.TryGetValue(l_key, out MethodInfo l_m)) return l_m;
			for (Type l_t = t; l_t != null && l_m == null && l_t != typeof(MonoBehaviour); l_t = l_t.BaseType)
				l_m = l_t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.FirstOrDefault(m => m.Name == name && m.GetParameters().Length == args);
			return s_methods[l_key] = l_m;
		}

		internal static object CallMethod(Component target, string name, object arg, bool required)
		{
			MethodInfo l_m = arg != null ? FindMethod(target.GetType(), name, 1) : null;
			object[] l_args = null;
			if (l_m != null) l_args = new[] { arg };
			else l_m = FindMethod(target.GetType(), name, 0);
			if (l_m == null)
			{
				if (required) Debug.LogError("Method " + name + " not found on " + target.GetType().Name);
				return null;
			}
			try { return l_m.Invoke(target, l_args); }
			catch (TargetInvocationException e) { Report(e.InnerException); return null; }
		}

		static void Message(MonoBehaviour b, string name, object arg = null)
		{
			object l_result = CallMethod(b, name, arg, false);
			if (l_result is IEnumerator l_e && b.gameObject.activeInHierarchy) StartCoroutine(b, l_e);
		}

		static void Report(Exception e)
		{
			Errors.Add(e);
			Console.Error.WriteLine("[Exception] " + e.GetType().Name + ": " + e.Message + "\n" + string.Join("\n", (e.StackTrace ?? "").Split('\n').Take(4)));
		}
		static void Guard(Action a) { try { a(); } catch (Exception e) { Report(e); } }

		// ---- lifecycle ----
		internal static void OnComponentAdded(Component c)
		{
			if (c is MonoBehaviour l_b && !c.gameObject.m_isAsset)
			{
				s_behaviours.Add(l_b);
				if (FindMethod(c.GetType(), "OnRenderImage", 2) != null) s_renderers.Add(l_b);
			}
			if (s_deferLifecycle > 0 || c.gameObject.m_isAsset || !c.gameObject.activeInHierarchy) return;
			Wake(c);
		}

		static void Wake(Component c)
		{
			if (c.m_destroyed) return;
			if (!c.m_awoken)
			{
				c.m_awoken = true;
				Guard(c.OnStandInAwake);
				if (c is MonoBehaviour l_mb) Message(l_mb, "Awake");
			}
			if (c is Behaviour l_b && l_b.m_enabled && !l_b.m_enableCalled && !c.m_destroyed && c.gameObject.activeInHierarchy)
			{
				l_b.m_enableCalled = true;
				Guard(l_b.OnStandInEnable);
				if (c is MonoBehaviour l_m) Message(l_m, "OnEnable");
			}
		}

		static void WakeObject(GameObject go)
		{
			go.m_wasActive = go.activeInHierarchy;
			if (go.m_wasActive && !go.m_destroyed) foreach (Component l_c in go.m_components.ToArray()) Wake(l_c);
		}

		internal static void RefreshEnabled(Behaviour b)
		{
			if (b.gameObject.m_isAsset || !b.m_awoken || !b.gameObject.activeInHierarchy) return;
			if (b.m_enabled) Wake(b);
			else Disable(b);
		}

		static void Disable(Behaviour b)
		{
			if (!b.m_enableCalled) return;
			b.m_enableCalled = false;
			if (b is MonoBehaviour l_m) Message(l_m, "OnDisable");
		}

		internal static void RefreshActive(GameObject go)
		{
			if (go.m_isAsset || s_deferLifecycle > 0) return;
			bool l_now = go.activeInHierarchy;
			if (l_now != go.m_wasActive)
			{
				go.m_wasActive = l_now;
				foreach (Component l_c in go.m_components.ToArray())
				{
					if (l_now) Wake(l_c);
					else if (l_c is Behaviour l_b)
					{
						Disable(l_b);
						if (l_b is MonoBehaviour l_mb) StopCoroutines(l_mb, c => true);
					}
				}
			}
			foreach (Transform l_child in go.transform.m_children.ToArray()) RefreshActive(l_child.gameObject);
		}

		// ---- destruction ----
		internal static void ScheduleDestroy(Object o, float t) { s_toDestroy.Add(new KeyValuePair<Object, float>(o, Time.time + t)); }

		static void RunDestroys()
		{
			var l_due = s_toDestroy.Where(p => p.Value <= Time.time).ToList();
			s_toDestroy.RemoveAll(p => p.Value <= Time.time);
			foreach (var l_p in l_due) if (!l_p.Key.m_destroyed) DestroyNow(l_p.Key);
		}

		internal static void DestroyNow(Object o)
		{
			if (o is GameObject l_go)
			{
				if (l_go.m_destroyed) return;
				foreach (Transform l_child in l_go.transform.m_children.ToArray()) DestroyNow(l_child.gameObject);
				foreach (Component l_c in l_go.m_components.ToArray()) DestroyComponent(l_c);
				l_go.m_destroyed = true;
				if (l_go.transform.m_parent != null) l_go.transform.m_parent.m_children.Remove(l_go.transform);
				s_objects.Remove(l_go);
			}
			else if (o is Component l_c)
			{
				DestroyComponent(l_c);
				l_c.gameObject.m_components.Remove(l_c);
			}
			else o.m_destroyed = true;
		}

		static void DestroyComponent(Component c)
		{
			if (c.m_destroyed) return;
			if (c is Behaviour l_b && !c.gameObject.m_isAsset) Disable(l_b);
			if (c is MonoBehaviour l_m)
			{
				StopCoroutines(l_m, x => true);
				if (l_m.m_awoken) Message(l_m, "OnDestroy");
				s_behaviours.Remove(l_m);
				s_renderers.Remove(l_m);
				s_invokes.RemoveAll(i => i.m_owner == l_m);
			}
			c.m_destroyed = true;
		}

		// ---- Invoke ----
		internal static void AddInvoke(MonoBehaviour owner, string method, float time, float rate)
		{
			if (rate == 0f) rate = 1f / 60f;
			s_invokes.Add(new Invocation { m_owner = owner, m_method = method, m_due = Time.time + time, m_rate = rate });
		}

		static void RunInvokes()
		{
			foreach (Invocation l_i in s_invokes.Where(i => i.m_due <= Time.time).OrderBy(i => i.m_due).ToList())
			{
				if (!s_invokes.Contains(l_i) || l_i.m_owner.m_destroyed) continue;
				if (l_i.m_rate > 0f) l_i.m_due += l_i.m_rate;
				else s_invokes.Remove(l_i);
				CallMethod(l_i.m_owner, l_i.m_method, null, true);
			}
		}

		// ---- coroutines ----
		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			if (routine == null) return null;
			if (!owner.gameObject.activeInHierarchy)
			{
				Console.Error.WriteLine("[Coroutine] " + owner.GetType().Name + " couldn't start a coroutine: its game object is inactive");
				return null;
			}
			var l_c = new Coroutine { m_owner = owner, m_root = routine };
			l_c.m_stack.Push(routine);
			s_coroutines.Add(l_c);
			Advance(l_c);
			return l_c;
		}

		internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> which)
		{
			foreach (Coroutine l_c in s_coroutines.Where(c => c.m_owner == owner && which(c)).ToList()) { l_c.m_done = true; s_coroutines.Remove(l_c); }
		}

		static void Advance(Coroutine c)
		{
			c.m_wait = null;
			while (!c.m_done)
			{
				IEnumerator l_top = c.m_stack.Peek();
				bool l_more;
				try { l_more = l_top.MoveNext(); }
				catch (Exception e) { Report(e); l_more = false; c.m_stack.Clear(); }
				if (c.m_done) return;
				if (!l_more)
				{
					if (c.m_stack.Count > 0) c.m_stack.Pop();
					if (c.m_stack.Count == 0) { c.m_done = true; s_coroutines.Remove(c); return; }
					continue;
				}
				object l_y = l_top.Current;
				if (l_y is IEnumerator l_nested) { c.m_stack.Push(l_nested); continue; }
				// Only WaitForSeconds and a Coroutine get a wait of their own. Every other yielded
				// value resumes after one frame, so yield instructions that Unity waits on in
				// other ways get no wait of their own here.
				c.m_wait = l_y;
				if (l_y is WaitForSeconds l_w) c.m_until = Time.time + l_w.m_seconds;
				else c.m_until = Time.frameCount;
				return;
			}
		}

		static void RunCoroutines()
		{
			foreach (Coroutine l_c in s_coroutines.ToList())
			{
				if (l_c.m_done || l_c.m_owner.m_destroyed) continue;
				object l_w = l_c.m_wait;
				bool l_ready;
				if (l_w is WaitForSeconds) l_ready = Time.time >= l_c.m_until;
				else if (l_w is Coroutine l_other) l_ready = l_other.m_done;
				else l_ready = Time.frameCount > l_c.m_until;
				if (l_ready) Advance(l_c);
			}
		}

		// ---- Instantiate ----
		internal static Object Clone(Object original, Transform parent, bool worldStays, Vector3? position, Quaternion? rotation)
		{
			if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject l_source = original as GameObject ?? (original as Component)?.gameObject;
			if (l_source == null) return CloneAsset(original);
			var l_map = new Dictionary<object, object>();
			var l_made = new List<GameObject>();
			s_deferLifecycle++;
			GameObject l_copy;
			try
			{
				l_copy = CopyTree(l_source, l_map, l_made);
				foreach (var l_pair in l_map.ToList()) if (l_pair.Key is Component l_c) CopyFields(l_c, (Component)l_pair.Value, l_map);
				l_copy.name = l_source.name + "(Clone)";
				if (parent != null) l_copy.transform.SetParent(parent, worldStays);
				if (position.HasValue) l_copy.transform.position = position.Value;
				if (rotation.HasValue) l_copy.transform.rotation = rotation.Value;
			}
			finally { s_deferLifecycle--; }
			foreach (GameObject l_go in l_made) WakeObject(l_go);
			return original is GameObject ? l_copy : (Object)l_map[original];
		}

		static Object CloneAsset(Object original)
		{
			var l_copy = (Object)Activator.CreateInstance(original.GetType(), true);
			var l_map = new Dictionary<object, object>();
			for (Type l_t = original.GetType(); l_t != typeof(Object); l_t = l_t.BaseType)
				foreach (FieldInfo l_f in l_t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					l_f.SetValue(l_copy, Remap(l_f.GetValue(original), l_map));
			l_copy.name = original.name + "(Clone)";
			return l_copy;
		}

		static GameObject CopyTree(GameObject source, Dictionary<object, object> map, List<GameObject> made)
		{
			var l_go = new GameObject(source.name) { tag = source.tag, layer = source.layer };
			l_go.m_activeSelf = source.m_activeSelf;
			made.Add(l_go);
			map[source] = l_go;
			map[source.transform] = l_go.transform;
			foreach (Component l_c in source.m_components) if (!(l_c is Transform) && !l_c.m_destroyed) map[l_c] = l_go.AddComponent(l_c.GetType());
			foreach (Transform l_child in source.transform.m_children) CopyTree(l_child.gameObject, map, made).transform.SetParent(l_go.transform, false);
			return l_go;
		}

		static bool IsEngineType(Type t) { return t.Assembly == typeof(Object).Assembly; }

		static void CopyFields(Component source, Component target, Dictionary<object, object> map)
		{
			for (Type l_t = source.GetType(); l_t != typeof(Component) && l_t != typeof(Behaviour) && l_t != typeof(MonoBehaviour); l_t = l_t.BaseType)
				foreach (FieldInfo l_f in l_t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (l_t == typeof(Transform) && (l_f.Name == "m_parent" || l_f.Name == "m_children")) continue;
					if (typeof(Delegate).IsAssignableFrom(l_f.FieldType)) continue;
					if (!IsEngineType(l_t) && !IsSerialized(l_f)) continue;
					l_f.SetValue(target, Remap(l_f.GetValue(source), map));
				}
		}

		static bool IsSerialized(FieldInfo f)
		{
			return !f.IsNotSerialized && !f.IsInitOnly && (f.IsPublic || f.IsDefined(typeof(SerializeField), true));
		}

		static object Remap(object value, Dictionary<object, object> map)
		{
			if (value == null || value is string || value.GetType().IsValueType) return value;
			if (map.TryGetValue(value, out object l_mapped)) return l_mapped;
			if (value is Object) return value;
			if (value is Array l_a)
			{
				Array l_copy = Array.CreateInstance(l_a.GetType().GetElementType(), l_a.Length);
				for (int i = 0; i < l_a.Length; i++) l_copy.SetValue(Remap(l_a.GetValue(i), map), i);
				return l_copy;
			}
			if (value is IList l_list && value.GetType().IsGenericType)
			{
				var l_copy = (IList)Activator.CreateInstance(value.GetType());
				foreach (object l_o in l_list) l_copy.Add(Remap(l_o, map));
				return l_copy;
			}
			if (value.GetType().IsSerializable && !(value is Delegate))
			{
				object l_copy = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(value, null);
				map[value] = l_copy;
				foreach (FieldInfo l_f in value.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
					if (!typeof(Delegate).IsAssignableFrom(l_f.FieldType)) l_f.SetValue(l_copy, Remap(l_f.GetValue(value), map));
				return l_copy;
			}
			return value;
		}

		// ---- placeholders: missing art and UI are blank objects, as for any asset not in the repo ----
		static GameObject s_placeholderRoot;

		/// <summary>
		/// Every serialized reference that a game script leaves null, apart from HideInInspector
		/// fields, gets a blank object here, whereas in Unity an unassigned reference stays null
		/// and using it throws. Strings, arrays and lists become empty, and serializable classes
		/// become new instances, much as Unity's deserialization gives them.
		/// </summary>
		internal static void FillPlaceholders(IEnumerable<GameObject> roots, bool asAssets)
		{
			var l_queue = new Queue<KeyValuePair<Component, int>>();
			foreach (GameObject l_go in roots.ToList())
				foreach (Component l_c in l_go.GetComponentsInChildren<Component>(true))
					if (!IsEngineType(l_c.GetType())) l_queue.Enqueue(new KeyValuePair<Component, int>(l_c, 0));
			if (asAssets) s_buildingPrefab++;
			try
			{
				while (l_queue.Count > 0)
				{
					var l_item = l_queue.Dequeue();
					for (Type l_t = l_item.Key.GetType(); l_t != null && !IsEngineType(l_t); l_t = l_t.BaseType)
						foreach (FieldInfo l_f in l_t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
							if (IsSerialized(l_f) && !l_f.IsDefined(typeof(HideInInspector), true) && l_f.GetValue(l_item.Key) == null)
								l_f.SetValue(l_item.Key, MakePlaceholder(l_f.FieldType, l_item.Key.GetType().Name + "." + l_f.Name, l_item.Value, l_queue, asAssets));
				}
			}
			finally { if (asAssets) s_buildingPrefab--; }
		}

		static object MakePlaceholder(Type t, string label, int depth, Queue<KeyValuePair<Component, int>> queue, bool asAssets)
		{
			if (t == typeof(string)) return "";
			if (t.IsArray) return Array.CreateInstance(t.GetElementType(), 0);
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Activator.CreateInstance(t);
			if (!typeof(Object).IsAssignableFrom(t))
				return t.IsSerializable && !t.IsAbstract && !t.IsInterface && !typeof(Delegate).IsAssignableFrom(t) && t.GetConstructor(Type.EmptyTypes) != null ? Activator.CreateInstance(t) : null;
			// A scene or prefab script is depth 0 and each blank script is one deeper. Fields of a
			// depth-3 blank script therefore stay null, which ends chains of script types that
			// refer to each other.
			if (depth > 2) return null;
			if (t.IsAbstract) t = typeof(Object).Assembly.GetTypes().FirstOrDefault(x => t.IsAssignableFrom(x) && !x.IsAbstract);
			if (t == null) return null;
			if (t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t))
			{
				if (!asAssets && s_placeholderRoot == null) { s_placeholderRoot = new GameObject("__placeholders"); }
				var l_go = new GameObject(label);
				if (!asAssets) l_go.transform.SetParent(s_placeholderRoot.transform, false);
				if (t == typeof(GameObject)) return l_go;
				// Blank game scripts sit on inactive objects, so their Awake, OnEnable, Start and
				// Update never run; only their fields are filled.
				if (!IsEngineType(t)) l_go.m_activeSelf = false;
				Component l_c = typeof(Transform).IsAssignableFrom(t) ? l_go.transform : l_go.AddComponent(t);
				if (!IsEngineType(t)) queue.Enqueue(new KeyValuePair<Component, int>(l_c, depth + 1));
				return l_c;
			}
			if (typeof(ScriptableObject).IsAssignableFrom(t)) return ScriptableObject.CreateInstance(t);
			ConstructorInfo l_ctor = t.GetConstructors(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).OrderBy(c => c.GetParameters().Length).FirstOrDefault();
			if (l_ctor == null) return null;
			// Other engine assets are built with their constructor that has the fewest parameters.
			// Each int parameter gets 256, other value types their default and references null. A
			// constructor that throws leaves the field null.
			object[] l_args = l_ctor.GetParameters().Select(p => p.ParameterType == typeof(int) ? (object)256 : p.ParameterType.IsValueType ? Activator.CreateInstance(p.ParameterType) : null).ToArray();
			try { var l_o = (Object)l_ctor.Invoke(l_args); l_o.name = label; return l_o; } catch { return null; }
		}
	}
}
