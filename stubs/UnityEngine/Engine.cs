// Stand-in for the Unity engine (not rebuilt): the player loop. Lifecycle messages found by name,
// coroutines, Instantiate's copy of serialised data, destruction at the frame's end, scenes; and the
// host's API (Host) with which the example and the tests do the engine's part.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	internal static class Engine
	{
		internal static List<GameObject> objects = new List<GameObject>();
		internal static List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		internal static List<(Object obj, float at)> destroyQueue = new List<(Object, float)>();
		internal static int assetDepth;
		internal static List<GameObject> building;
		internal static Dictionary<int, (string name, Action build)> scenes = new Dictionary<int, (string, Action)>();
		internal static object pendingScene;
		internal static int sceneIndex = -1;
		internal static bool inFixed;
		static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

		internal static void Register(GameObject go)
		{
			if (go.isAsset) return;
			objects.Add(go);
			building?.Add(go);
		}

		internal static MethodInfo FindMethod(Type type, string name)
		{
			if (methods.TryGetValue((type, name), out var m)) return m;
			for (Type t = type; m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.FirstOrDefault(x => x.Name == name);
			return methods[(type, name)] = m;
		}

		internal static object Send(Component c, string message, params object[] args)
		{
			var m = FindMethod(c.GetType(), message);
			if (m == null) return null;
			try { return m.Invoke(c, m.GetParameters().Length == 0 ? null : args); }
			catch (TargetInvocationException e) { LogException(e.InnerException); return null; }
		}

		internal static void LogException(Exception e) =>
			Debug.LogError("Exception: " + e.GetType().Name + ": " + e.Message + " " + e.StackTrace?.Split('\n')[0].Trim());

		internal static IEnumerable<GameObject> Tree(GameObject go, bool includeInactive)
		{
			if (!includeInactive && !go.activeInHierarchy) yield break;
			yield return go;
			foreach (Transform c in go.transform.children.ToList())
				foreach (var g in Tree(c.gameObject, includeInactive)) yield return g;
		}

		static bool Live(GameObject go) => !go.isAsset && building == null && !go.destroyed;

		internal static void WakeComponent(Component c)
		{
			if (!(c is MonoBehaviour mb) || !Live(c.gameObject) || !c.gameObject.activeInHierarchy) return;
			if (!mb.awoken) { mb.awoken = true; Send(mb, "Awake"); }
			if (mb.enabled && !mb.onEnableSent && c.gameObject.activeInHierarchy && !mb.destroyed)
			{
				mb.onEnableSent = true;
				Send(mb, "OnEnable");
			}
		}

		internal static void Wake(GameObject go)
		{
			if (!Live(go)) return;
			foreach (var g in Tree(go, false).ToList())
				foreach (var c in g.components.ToList()) WakeComponent(c);
		}

		internal static void Deactivate(GameObject go)
		{
			if (go.isAsset) return;
			foreach (var g in Tree(go, true).ToList())
				foreach (var mb in g.components.OfType<MonoBehaviour>().ToList())
				{
					mb.StopAllCoroutines();
					if (mb.onEnableSent && !g.activeInHierarchy) { mb.onEnableSent = false; Send(mb, "OnDisable"); }
				}
		}

		// What a change of activeInHierarchy calls for: OnDisable below it, or Awake and OnEnable.
		internal static void ActiveChanged(GameObject go, bool was)
		{
			if (was && !go.activeInHierarchy) Deactivate(go);
			else if (!was && go.activeInHierarchy) Wake(go);
		}

		internal static void EnableChanged(Behaviour b)
		{
			if (!(b is MonoBehaviour mb) || !Live(b.gameObject) || !mb.awoken) return;
			if (mb.enabled && !mb.onEnableSent) { mb.onEnableSent = true; Send(mb, "OnEnable"); }
			else if (!mb.enabled && mb.onEnableSent) { mb.onEnableSent = false; Send(mb, "OnDisable"); }
		}

		// Instantiate: the engine copies serialised data: public and [SerializeField] fields of scripts,
		// every field of the engine's own components; references into the copied tree point at the copies.
		internal static Object Clone(Object original, Vector3? position, Quaternion? rotation)
		{
			GameObject src = original as GameObject ?? ((Component)original).gameObject;
			var map = new Dictionary<Object, Object>();
			var copies = new List<GameObject>();
			GameObject root = CopyTree(src, null, map, copies);
			root.name = src.name + "(Clone)";
			foreach (var pair in map.Where(p => p.Key is Component).ToList())
			{
				CopyFields(pair.Key, pair.Value, map);
				if (pair.Key is Behaviour b) ((Behaviour)pair.Value).enabled = b.enabled;
			}
			if (position.HasValue) root.transform.position = position.Value;
			if (rotation.HasValue) root.transform.rotation = rotation.Value;
			foreach (var go in copies) Register(go);
			if (root.activeInHierarchy) Wake(root);
			return map[original];
		}

		static GameObject CopyTree(GameObject src, Transform parent, Dictionary<Object, Object> map, List<GameObject> copies)
		{
			int depth = assetDepth;
			assetDepth = 1;
			var go = new GameObject(src.name) { tag = src.tag, layer = src.layer, active = src.active };
			assetDepth = depth;
			go.isAsset = depth > 0;
			copies.Add(go);
			map[src] = go;
			foreach (var c in src.components)
			{
				if (c is Transform t)
				{
					if (t is RectTransform) go.SetTransform(new RectTransform());
					map[t] = go.transform;
					go.transform.localPos = t.localPos; go.transform.localRot = t.localRot; go.transform.scale = t.scale;
					go.transform.parentT = parent;
					parent?.children.Add(go.transform);
					continue;
				}
				var copy = (Component)Activator.CreateInstance(c.GetType(), true);
				go.Attach(copy);
				map[c] = copy;
			}
			foreach (Transform child in src.transform.children) CopyTree(child.gameObject, go.transform, map, copies);
			return go;
		}

		static void CopyFields(Object src, Object dst, Dictionary<Object, Object> map)
		{
			bool engineType = true;
			for (Type t = src.GetType(); t != typeof(MonoBehaviour) && t != typeof(Component) && t != typeof(Object); t = t.BaseType)
			{
				engineType = t.Assembly == typeof(Engine).Assembly;
				foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (t == typeof(Transform) || t == typeof(RectTransform) && f.Name != nameof(RectTransform.anchoredPosition)) continue;
					if (!engineType && (f.IsInitOnly || f.IsNotSerialized || !(f.IsPublic || f.IsDefined(typeof(SerializeField))) || !Serialisable(f.FieldType))) continue;
					f.SetValue(dst, Remap(f.GetValue(src), map));
				}
			}
		}

		/// <summary>
		/// In this stub Instantiate does not copy fields whose type is a script's own
		/// [Serializable] class or struct; Unity serialises and copies them. Here the copy keeps
		/// whatever its constructor and field initialisers set.
		/// </summary>
		static bool Serialisable(Type t)
		{
			if (t.IsArray) return Serialisable(t.GetElementType());
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serialisable(t.GetGenericArguments()[0]);
			return t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || t.IsValueType && t.Namespace == "UnityEngine";
		}

		static object Remap(object value, Dictionary<Object, Object> map)
		{
			switch (value)
			{
				case Object o: return map.TryGetValue(o, out var copy) ? copy : o;
				case Array a:
					var array = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
					for (int i = 0; i < a.Length; i++) array.SetValue(Remap(a.GetValue(i), map), i);
					return array;
				case IList list when value.GetType().IsGenericType:
					var l = (IList)Activator.CreateInstance(value.GetType());
					foreach (var item in list) l.Add(Remap(item, map));
					return l;
				default: return value;
			}
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			if (!owner.gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				return null;
			}
			var co = new Coroutine { routine = routine, methodName = methodName, steppedFrame = Time.frameCount };
			owner.coroutines.Add(co);
			Step(co);
			return co;
		}

		static void Step(Coroutine co)
		{
			co.steppedFrame = Time.frameCount;
			try
			{
				if (!co.routine.MoveNext()) { co.done = true; return; }
			}
			catch (Exception e) { co.done = true; LogException(e); return; }
			co.wait = co.routine.Current;
			if (co.wait is WaitForSeconds w) co.resumeAt = Time.time + w.seconds;
		}

		static void StepCoroutines(bool endOfFrame)
		{
			foreach (var mb in behaviours.ToList())
			{
				foreach (var co in mb.coroutines.ToList())
				{
					if (co.done || mb.destroyed) continue;
					bool ready = co.wait is WaitForEndOfFrame ? endOfFrame
						: !endOfFrame && co.steppedFrame != Time.frameCount && (co.wait is WaitForSeconds ? Time.time >= co.resumeAt
						: !(co.wait is Coroutine inner) || inner.done);
					if (ready) Step(co);
				}
				mb.coroutines.RemoveAll(c => c.done);
			}
		}

		static bool Runs(MonoBehaviour mb) => !mb.destroyed && mb.awoken && mb.enabled && mb.gameObject.activeInHierarchy;

		internal static void Broadcast(string message, bool started, params object[] args)
		{
			foreach (var mb in behaviours.ToList())
				if (Runs(mb) && (mb.started || !started)) Send(mb, message, args);
		}

		static void StartPending()
		{
			foreach (var mb in behaviours.ToList())
				if (!mb.started && Runs(mb))
				{
					mb.started = true;
					if (Send(mb, "Start") is IEnumerator routine) StartCoroutine(mb, routine, null);
				}
		}

		internal static void Frame(float dt)
		{
			Time.frameCount++;
			Time.unscaledDeltaTime = dt;
			Time.realtimeSinceStartup += dt;
			Time.scaledDelta = dt * Time.timeScale;
			Time.time += Time.scaledDelta;
			StartPending();
			Time.fixedAccumulator += Time.scaledDelta;
			// Fixed steps repeat until the accumulator is drained, with no cap. Unity limits one
			// frame's catch-up by Time.maximumDeltaTime. For example, dt 1 at timeScale 1 and
			// fixedDeltaTime 0.02 runs FixedUpdate and Physics.Step 50 times in this one frame.
			while (Time.fixedAccumulator >= Time.fixedDeltaTime)
			{
				Time.fixedAccumulator -= Time.fixedDeltaTime;
				inFixed = true;
				Broadcast("FixedUpdate", true);
				Physics.Step(Time.fixedDeltaTime);
				inFixed = false;
			}
			StartPending();
			Broadcast("Update", true);
			NavMeshAgent.Step(Time.deltaTime);
			StepCoroutines(false);
			Broadcast("LateUpdate", true);
			StepCoroutines(true);
			Input.EndFrame();
			DestroyDue();
			if (pendingScene != null) LoadSceneNow(pendingScene);
		}

		static void DestroyDue()
		{
			var due = destroyQueue.Where(d => d.at <= Time.time).ToList();
			destroyQueue.RemoveAll(d => d.at <= Time.time);
			// A queued Transform is dropped here without any message. Unity logs an error that a
			// Transform component can't be destroyed.
			foreach (var (obj, _) in due)
				if (obj is GameObject go) DestroyNow(go);
				else if (obj is Component c && c && !(c is Transform)) RemoveComponent(c);
		}

		static void RemoveComponent(Component c)
		{
			if (c is MonoBehaviour mb)
			{
				Retire(mb);
				behaviours.Remove(mb);
			}
			c.destroyed = true;
			c.gameObject.components.Remove(c);
		}

		// A destroyed behaviour's last messages: OnDisable if it was enabled, OnDestroy if it was awoken.
		static void Retire(MonoBehaviour mb)
		{
			if (mb.onEnableSent) { mb.onEnableSent = false; Send(mb, "OnDisable"); }
			if (mb.awoken) Send(mb, "OnDestroy");
		}

		internal static void DestroyNow(GameObject go)
		{
			if (go.destroyed) return;
			var tree = Tree(go, true).ToList();
			foreach (var g in tree)
				foreach (var mb in g.components.OfType<MonoBehaviour>().ToList())
				{
					mb.StopAllCoroutines();
					Retire(mb);
				}
			go.transform.parentT?.children.Remove(go.transform);
			foreach (var g in tree)
			{
				g.destroyed = true;
				foreach (var c in g.components) c.destroyed = true;
				objects.Remove(g);
			}
			behaviours.RemoveAll(b => b.destroyed);
		}

		internal static void LoadSceneNow(object scene)
		{
			pendingScene = null;
			var entry = scene is int i ? scenes.First(s => s.Key == i) : scenes.First(s => s.Value.name == (string)scene);
			foreach (var go in objects.Where(g => g.transform.parent == null && !g.keep).ToList()) DestroyNow(go);
			sceneIndex = entry.Key;
			building = new List<GameObject>();
			try { entry.Value.build(); }
			finally
			{
				var built = building;
				building = null;
				foreach (var go in built)
					if (go.activeInHierarchy)
						foreach (var c in go.components.ToList()) WakeComponent(c);
			}
		}
	}

	/// <summary>The host's part, for the example and the tests only.</summary>
	public static class Host
	{
		public static event Action Resetting;
		public static readonly List<string> Logged = new List<string>();

		public static void RegisterScene(int buildIndex, string name, Action build) => Engine.scenes[buildIndex] = (name, build);

		public static GameObject Prefab(string name, Action<GameObject> build)
		{
			Engine.assetDepth++;
			try
			{
				var root = new GameObject(name);
				build(root);
				return root;
			}
			finally { Engine.assetDepth--; }
		}

		public static void RegisterResource(string path, Object asset) => Resources.registered[path] = asset;
		public static void Start(int buildIndex) => Engine.LoadSceneNow(buildIndex);
		public static void Frame(float dt = 1f / 60f) => Engine.Frame(dt);
		public static void Run(float seconds, float dt = 1f / 60f)
		{
			for (float end = Time.realtimeSinceStartup + seconds - dt / 2; Time.realtimeSinceStartup < end;) Engine.Frame(dt);
		}
		public static void SetKey(KeyCode key, bool down) => Input.SetKey(key, down);
		public static void SetTouchCount(int n) => Input.touchCount = n;
		public static void ApplicationPause(bool paused) => Engine.Broadcast("OnApplicationPause", false, paused);

		public static void Reset()
		{
			foreach (var go in Engine.objects.Where(g => g.transform.parent == null).ToList()) Engine.DestroyNow(go);
			Engine.objects.Clear();
			Engine.behaviours.Clear();
			Engine.destroyQueue.Clear();
			Engine.scenes.Clear();
			Engine.pendingScene = null;
			Engine.sceneIndex = -1;
			Resources.registered.Clear();
			Time.Reset();
			Input.Reset();
			PlayerPrefs.DeleteAll();
			PlayerPrefs.Save();
			Social.Active = null;
			Random.rng = new System.Random(1);
			Logged.Clear();
			Resetting?.Invoke();
		}
	}
}
