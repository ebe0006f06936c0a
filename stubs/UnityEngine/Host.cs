// Plain stand-in for the engine's player loop. No engine runs here: the host (the start example or a
// test) registers scene builders, makes prefabs, sets input and calls Frame; this class sends the
// engine's messages by name, runs coroutines and invokes, destroys objects and loads levels.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>One recorded drawing call (Graphics, GL, Gizmos, GUI, GUILayout).</summary>
	public class DrawCall
	{
		public string kind;
		public object[] args;
		public override string ToString() { return kind + "(" + string.Join(", ", args.Select(a => a == null ? "null" : a.ToString())) + ")"; }
	}

	public static class Host
	{
		class Routine
		{
			public MonoBehaviour owner;
			public string methodName;
			public Stack<IEnumerator> stack = new Stack<IEnumerator>();
			public object waitingOn;
			public float resumeTime;
			public int yieldFrame;
			public Coroutine handle;
		}

		class PendingInvoke { public MonoBehaviour owner; public string methodName; public float time; }

		class Scene { public string name; public Action build; }

		static readonly List<GameObject> scene = new List<GameObject>();
		static readonly List<Scene> buildSettings = new List<Scene>();
		static readonly List<Routine> routines = new List<Routine>();
		static readonly List<PendingInvoke> invokes = new List<PendingInvoke>();
		static readonly List<Object> destroyQueue = new List<Object>();
		static readonly List<Action> loadQueue = new List<Action>();
		static List<Component> deferred;
		internal static bool makingPrefab;
		static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

		/// <summary>Everything Debug printed, in order.</summary>
		public static readonly List<string> Logs = new List<string>();
		/// <summary>What was drawn in the last frame.</summary>
		public static readonly List<DrawCall> Draws = new List<DrawCall>();
		/// <summary>Pages Application.OpenURL was asked to open.</summary>
		public static readonly List<string> OpenedURLs = new List<string>();
		public static bool QuitRequested;
		internal static readonly HashSet<string> clicks = new HashSet<string>();
		internal static readonly HashSet<string> clicksNow = new HashSet<string>();

		/// <summary>Clears every object, scene, time, input and preference: a fresh player.</summary>
		public static void Reset()
		{
			bool rethrow = ThrowExceptions;
			ThrowExceptions = false;
			foreach (GameObject go in scene.ToList()) if (go.transform.parent == null) DestroyNow(go);
			ThrowExceptions = rethrow;
			scene.Clear();
			buildSettings.Clear();
			routines.Clear();
			invokes.Clear();
			destroyQueue.Clear();
			loadQueue.Clear();
			deferred = null;
			Logs.Clear();
			Draws.Clear();
			OpenedURLs.Clear();
			clicks.Clear();
			QuitRequested = false;
			Time.Reset();
			Input.Reset();
			PlayerPrefs.DeleteAll();
			Screen.Reset();
			Application.loadedLevel = 0;
			Application.loadedLevelName = "";
			Physics.Reset();
			AudioListener.volume = 1f;
			Resetting?.Invoke();
		}

		/// <summary>Stand-ins with static state clear it when a fresh player starts.</summary>
		public static event Action Resetting;

		/// <summary>Adds a scene to the build list; its index is its place in that list.</summary>
		public static void RegisterScene(string sceneName, Action build)
		{
			buildSettings.Add(new Scene { name = sceneName, build = build });
		}

		/// <summary>Makes an object outside the scene: it gets no messages and Find* does not see it.</summary>
		public static GameObject Prefab(string prefabName, params Type[] types)
		{
			makingPrefab = true;
			try { return new GameObject(prefabName, types); }
			finally { makingPrefab = false; }
		}

		/// <summary>Runs build like a scene load: Awake and OnEnable wait until every field is set.</summary>
		public static void Build(Action build)
		{
			List<Component> outer = deferred;
			deferred = new List<Component>();
			try { build(); }
			finally
			{
				List<Component> woken = deferred;
				deferred = outer;
				foreach (Component c in woken) Wake(c);
			}
		}

		/// <summary>Starts the loaded scene at build index 0 the way the player starts.</summary>
		public static void Start()
		{
			Application.loadedLevel = 0;
			Application.loadedLevelName = buildSettings[0].name;
			Build(buildSettings[0].build);
		}

		public static void Frames(int count, float deltaTime = 1f / 60f)
		{
			for (int i = 0; i < count && !QuitRequested; i++) Frame(deltaTime);
		}

		/// <summary>Runs frames until the condition holds, for at most the given real seconds.</summary>
		public static bool RunUntil(Func<bool> condition, float seconds = 10f, float deltaTime = 1f / 60f)
		{
			DateTime end = DateTime.Now.AddSeconds(seconds);
			while (!condition())
			{
				if (DateTime.Now > end || QuitRequested) return false;
				Frame(deltaTime);
				System.Threading.Thread.Sleep(1);
			}
			return true;
		}

		public static void Click(string label) { clicks.Add(label); }

		/// <summary>Ends the player: every behaviour gets OnApplicationQuit.</summary>
		public static void Quit()
		{
			foreach (Component c in AllBehaviours()) Call(c, "OnApplicationQuit");
		}

		/// <summary>
		/// No FixedUpdate is sent and no physics step runs. OnGUI is called once per frame with no
		/// events, where the engine calls it at least for layout and repaint and again for each
		/// input event.
		/// </summary>
		public static void Frame(float deltaTime = 1f / 60f)
		{
			Input.BeginFrame();
			Time.Advance(deltaTime);
			Draws.Clear();
			clicksNow.Clear();
			clicksNow.UnionWith(clicks);
			clicks.Clear();

			List<Behaviour> starting;
			while ((starting = Live().Where(b => !b.started).ToList()).Count > 0)
			{
				foreach (Behaviour b in starting)
				{
					if (b.started || !IsLive(b)) continue;
					b.started = true;
					object result = Call(b, "Start");
					if (result is IEnumerator e && b is MonoBehaviour mb) StartCoroutine(mb, e, null);
				}
			}
			foreach (Behaviour b in Live().Where(b => b.started).ToList()) if (IsLive(b)) Call(b, "Update");
			RunInvokes();
			RunRoutines(w => !(w is WaitForEndOfFrame));
			foreach (Animation a in AllComponents().OfType<Animation>().ToList()) if (a.enabled && a.gameObject.activeInHierarchy) a.Advance(Time.deltaTime);
			foreach (Behaviour b in Live().Where(b => b.started).ToList()) if (IsLive(b)) Call(b, "LateUpdate");
			Render();
			foreach (Behaviour b in Live().Where(b => b.started).ToList()) if (IsLive(b)) Call(b, "OnGUI");
			RunRoutines(w => w is WaitForEndOfFrame);
			EndOfFrame();
		}

		static void Render()
		{
			foreach (Camera cam in AllComponents().OfType<Camera>().Where(c => c.enabled && c.gameObject.activeInHierarchy).OrderBy(c => c.depth).ToList())
			{
				if (!cam || !cam.enabled) continue;
				foreach (Component c in cam.gameObject.components.ToList()) if (c is Behaviour b && b.enabled) Call(c, "OnPreRender");
				// Every enabled renderer on an active object gets OnWillRenderObject for each
				// camera, with no culling. The engine sends it only for cameras that see the
				// object.
				foreach (Renderer r in AllComponents().OfType<Renderer>().Where(r => r.enabled && r.gameObject.activeInHierarchy).ToList())
					foreach (Component c in r.gameObject.components.ToList()) if (c is Behaviour b && b.enabled) Call(c, "OnWillRenderObject");
				List<Component> effects = cam.gameObject.components.Where(c => c is Behaviour b && b.enabled && Find(c.GetType(), "OnRenderImage") != null).ToList();
				RenderTexture source = new RenderTexture((int)cam.pixelWidth, (int)cam.pixelHeight, 24) { name = "camera image" };
				for (int i = 0; i < effects.Count; i++)
				{
					RenderTexture destination = i == effects.Count - 1 ? cam.targetTexture : new RenderTexture(source.width, source.height, 0) { name = "effect image" };
					Invoke(effects[i], Find(effects[i].GetType(), "OnRenderImage"), new object[] { source, destination }, true);
					source = destination;
				}
				foreach (Component c in cam.gameObject.components.ToList()) if (c is Behaviour b && b.enabled) Call(c, "OnPostRender");
			}
		}

		/// <summary>
		/// Queued destroys run here, after LateUpdate, rendering and OnGUI. The engine finishes
		/// them after the update loop but before rendering. So here an object destroyed during
		/// Update is still rendered, and its behaviours still get LateUpdate and OnGUI, in that
		/// frame.
		/// </summary>
		static void EndOfFrame()
		{
			while (destroyQueue.Count > 0)
			{
				List<Object> now = destroyQueue.ToList();
				destroyQueue.Clear();
				foreach (Object o in now) DestroyNow(o);
			}
			while (loadQueue.Count > 0)
			{
				Action load = loadQueue[0];
				loadQueue.RemoveAt(0);
				load();
			}
		}

		// ---- scene objects ----

		internal static void Register(GameObject go) { scene.Add(go); }

		internal static IEnumerable<GameObject> SceneObjects() { return scene.Where(g => !g.destroyed).ToList(); }

		static IEnumerable<Component> AllComponents()
		{
			foreach (GameObject go in SceneObjects())
				foreach (Component c in go.components.ToList())
					if (!c.destroyed) yield return c;
		}

		static IEnumerable<Component> AllBehaviours() { return AllComponents().Where(c => c is MonoBehaviour); }

		static IEnumerable<Behaviour> Live() { return AllComponents().OfType<MonoBehaviour>().Where(IsLive); }

		static bool IsLive(Behaviour b) { return !b.destroyed && b.awoken && b.enabled && b.gameObject.activeInHierarchy && !b.gameObject.destroyed; }

		internal static void Added(Component c)
		{
			if (deferred != null) deferred.Add(c);
			else Wake(c);
		}

		static void Wake(Component c)
		{
			if (c.destroyed || c.awoken || c.gameObject.prefab || !c.gameObject.activeInHierarchy) return;
			c.awoken = true;
			if (!(c is MonoBehaviour)) return;
			Call(c, "Awake");
			if (((Behaviour)c).enabled && c.gameObject.activeInHierarchy && !c.destroyed) Call(c, "OnEnable");
		}

		internal static void ActivationChanged(GameObject go, bool nowActive)
		{
			List<GameObject> tree = new List<GameObject>();
			Gather(go.transform, tree, nowActive);
			foreach (GameObject g in tree)
			{
				foreach (Component c in g.components.ToList())
				{
					if (c.destroyed) continue;
					if (nowActive)
					{
						if (!c.awoken) { if (deferred != null) deferred.Add(c); else Wake(c); }
						else if (c is MonoBehaviour mb && mb.enabled && g.activeInHierarchy) Call(c, "OnEnable");
					}
					else if (c.awoken && c is MonoBehaviour mb && mb.enabled)
					{
						Call(c, "OnDisable");
						StopCoroutines(mb, null);
					}
				}
			}
		}

		// The subtree whose activity follows this object's change (children switched off themselves keep their state).
		static void Gather(Transform t, List<GameObject> list, bool nowActive)
		{
			list.Add(t.gameObject);
			foreach (Transform child in t.children.ToList())
				if (child.gameObject.activeSelf) Gather(child, list, nowActive);
		}

		internal static void QueueDestroy(Object o)
		{
			if (o is GameObject go && go.prefab || o is Component c && c.gameObject.prefab || !(o is GameObject) && !(o is Component))
			{
				DestroyNow(o);
				return;
			}
			if (!destroyQueue.Contains(o)) destroyQueue.Add(o);
		}

		internal static void DestroyNow(Object o)
		{
			if (!o) return;
			if (o is GameObject go)
			{
				foreach (Transform child in go.transform.children.ToList()) DestroyNow(child.gameObject);
				bool active = go.activeInHierarchy;
				foreach (Component c in go.components.ToList()) Unhook(c, active);
				go.destroyed = true;
				foreach (Component c in go.components) c.destroyed = true;
				if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
				scene.Remove(go);
			}
			else if (o is Component c)
			{
				if (c is Transform) { DestroyNow(c.gameObject); return; }
				Unhook(c, c.gameObject.activeInHierarchy);
				c.destroyed = true;
				c.gameObject.components.Remove(c);
			}
			else o.destroyed = true;
		}

		static void Unhook(Component c, bool active)
		{
			if (c.destroyed) return;
			if (c is MonoBehaviour mb && mb.awoken && !c.gameObject.prefab)
			{
				if (active && mb.enabled) Call(mb, "OnDisable");
				Call(mb, "OnDestroy");
				StopCoroutines(mb, null);
				invokes.RemoveAll(i => i.owner == mb);
			}
		}

		// ---- level loading ----

		internal static void QueueLoad(string sceneName, int index, bool additive, AsyncOperation op = null)
		{
			loadQueue.Add(() => { Load(sceneName, index, additive); if (op != null) op.isDone = true; });
		}

		static void Load(string sceneName, int index, bool additive)
		{
			int found = sceneName != null ? buildSettings.FindIndex(s => s.name == sceneName) : index;
			if (found < 0 || found >= buildSettings.Count)
			{
				Debug.LogError("Level '" + (sceneName ?? index.ToString()) + "' couldn't be loaded because it has not been added to the build settings.");
				return;
			}
			List<GameObject> survivors = new List<GameObject>();
			if (!additive)
			{
				foreach (GameObject go in SceneObjects().ToList())
				{
					if (go.transform.parent != null || go.destroyed) continue;
					if (go.keepOnLoad) survivors.Add(go);
					else DestroyNow(go);
				}
				Application.loadedLevel = found;
				Application.loadedLevelName = buildSettings[found].name;
			}
			Build(buildSettings[found].build);
			if (!additive)
			{
				List<Component> all = new List<Component>();
				foreach (GameObject go in survivors) go.Collect(all, false);
				foreach (Component c in all) if (c is MonoBehaviour mb && IsLive(mb)) Call(c, "OnLevelWasLoaded", found);
			}
		}

		// ---- messages ----

		/// <summary>The named method on the type or its bases, private ones included.</summary>
		internal static MethodInfo Find(Type type, string methodName)
		{
			if (methods.TryGetValue((type, methodName), out MethodInfo found)) return found;
			for (Type t = type; t != null && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
			{
				MethodInfo[] candidates = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.Where(m => m.Name == methodName).ToArray();
				if (candidates.Length > 0) { found = candidates.OrderByDescending(m => m.GetParameters().Length).First(); break; }
			}
			methods[(type, methodName)] = found;
			return found;
		}

		internal static object Call(Component c, string methodName, object arg = null)
		{
			MethodInfo m = Find(c.GetType(), methodName);
			return m == null ? null : Invoke(c, m, new object[] { arg }, arg != null);
		}

		internal static object Invoke(Component c, MethodInfo m, object[] args, bool hasArg)
		{
			ParameterInfo[] ps = m.GetParameters();
			object[] pass = ps.Length == 0 ? null : ps.Length == args.Length ? args : new object[] { hasArg ? args[0] : null };
			if (ps.Length == 1 && pass[0] == null && ps[0].ParameterType.IsValueType) pass[0] = Activator.CreateInstance(ps[0].ParameterType);
			try { return m.Invoke(c, pass); }
			catch (TargetInvocationException e)
			{
				Debug.LogError(e.InnerException.GetType().Name + ": " + e.InnerException.Message + " in " + c.GetType().Name + "." + m.Name + "\n" + e.InnerException.StackTrace);
				if (ThrowExceptions) System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
				return null;
			}
		}

		/// <summary>Tests set this so a script's exception fails them; the player logs and goes on, as the engine does.</summary>
		public static bool ThrowExceptions;

		internal static void Send(GameObject go, string methodName, object value, bool hasValue)
		{
			bool received = false;
			foreach (Component c in go.components.ToList())
			{
				if (c.destroyed || !(c is MonoBehaviour)) continue;
				MethodInfo m = Find(c.GetType(), methodName);
				if (m == null) continue;
				received = true;
				Invoke(c, m, new object[] { value }, hasValue);
			}
			if (!received) Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		// ---- coroutines and invokes ----

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			Routine r = new Routine { owner = owner, methodName = methodName, handle = new Coroutine() };
			r.stack.Push(routine);
			routines.Add(r);
			Step(r);
			return r.handle;
		}

		internal static void StopCoroutines(MonoBehaviour owner, string methodName)
		{
			foreach (Routine r in routines.Where(r => r.owner == owner && (methodName == null || r.methodName == methodName)).ToList()) Finish(r);
		}

		static void Finish(Routine r)
		{
			routines.Remove(r);
			r.handle.done = true;
		}

		static void Step(Routine r)
		{
			while (true)
			{
				IEnumerator top = r.stack.Peek();
				bool more;
				try { more = top.MoveNext(); }
				catch (Exception e)
				{
					Debug.LogError(e.GetType().Name + ": " + e.Message + " in coroutine of " + r.owner.GetType().Name + "\n" + e.StackTrace);
					Finish(r);
					if (ThrowExceptions) throw;
					return;
				}
				if (!routines.Contains(r)) return;
				if (!more)
				{
					r.stack.Pop();
					if (r.stack.Count == 0) { Finish(r); return; }
					continue;
				}
				object yielded = top.Current;
				if (yielded is IEnumerator nested) { r.stack.Push(nested); continue; }
				r.waitingOn = yielded;
				r.yieldFrame = Time.frameCount;
				if (yielded is WaitForSeconds w) r.resumeTime = Time.time + w.seconds;
				return;
			}
		}

		static bool Ready(Routine r)
		{
			switch (r.waitingOn)
			{
				case WaitForSeconds _: return Time.time >= r.resumeTime;
				case WWW www: return www.isDone;
				case Coroutine c: return c.done;
				case AsyncOperation op: return op.isDone;
				case WaitForEndOfFrame _: return true;
				default: return Time.frameCount > r.yieldFrame; // null or 0: the next frame, not the one that yielded
			}
		}

		static void RunRoutines(Func<object, bool> phase)
		{
			foreach (Routine r in routines.ToList())
			{
				if (!routines.Contains(r)) continue;
				if (!r.owner || !r.owner.gameObject.activeInHierarchy) { Finish(r); continue; }
				if (phase(r.waitingOn) && Ready(r)) Step(r);
			}
		}

		internal static void AddInvoke(MonoBehaviour owner, string methodName, float delay)
		{
			invokes.Add(new PendingInvoke { owner = owner, methodName = methodName, time = Time.time + delay });
		}

		internal static void CancelInvoke(MonoBehaviour owner, string methodName) { invokes.RemoveAll(i => i.owner == owner && i.methodName == methodName); }

		static void RunInvokes()
		{
			foreach (PendingInvoke i in invokes.Where(i => i.time <= Time.time).OrderBy(i => i.time).ToList())
			{
				if (!invokes.Remove(i) || !i.owner) continue;
				Call(i.owner, i.methodName);
			}
		}

		// ---- Instantiate ----

		internal static Object Clone(Object original, Vector3? position = null, Quaternion? rotation = null)
		{
			GameObject root = original as GameObject ?? (original as Component)?.gameObject;
			if (root == null)
			{
				Object copy = (Object)CloneValue(original, new Dictionary<object, object>(), true);
				return copy;
			}
			Dictionary<object, object> map = new Dictionary<object, object>();
			List<(GameObject, GameObject)> pairs = new List<(GameObject, GameObject)>();
			List<Component> outer = deferred;
			deferred = new List<Component>();
			GameObject made;
			try
			{
				made = CopyTree(root, null, map, pairs);
				if (position.HasValue) made.transform.position = position.Value;
				if (rotation.HasValue) made.transform.rotation = rotation.Value;
				foreach ((GameObject from, GameObject to) in pairs)
					for (int i = 1; i < from.components.Count; i++)
						CopyFields(from.components[i], to.components[i], map);
			}
			finally
			{
				List<Component> woken = deferred;
				deferred = outer;
				if (outer != null) outer.AddRange(woken);
				else foreach (Component c in woken) Wake(c);
			}
			made.name = root.name + "(Clone)";
			return original is Component oc ? (Object)map[oc] : made;
		}

		static GameObject CopyTree(GameObject from, Transform parent, Dictionary<object, object> map, List<(GameObject, GameObject)> pairs)
		{
			GameObject to = new GameObject(from.name);
			to.tag = from.tag;
			to.layer = from.layer;
			if (!from.activeSelf) to.SetActive(false);
			map[from] = to;
			map[from.transform] = to.transform;
			pairs.Add((from, to));
			if (parent != null)
			{
				to.transform.parent = parent;
			}
			to.transform.localPosition = from.transform.localPosition;
			to.transform.localRotation = from.transform.localRotation;
			to.transform.localScale = from.transform.localScale;
			for (int i = 1; i < from.components.Count; i++)
			{
				Component c = (Component)Activator.CreateInstance(from.components[i].GetType(), true);
				c.gameObject = to;
				to.components.Add(c);
				map[from.components[i]] = c;
			}
			foreach (Transform child in from.transform.children.ToList()) CopyTree(child.gameObject, to.transform, map, pairs);
			foreach (Component c in to.components.Skip(1)) Added(c);
			return to;
		}

		static bool Serialized(FieldInfo f, bool engineType)
		{
			if (f.IsNotSerialized || f.IsLiteral || f.IsInitOnly && !engineType) return false;
			return engineType || (f.IsPublic || f.IsDefined(typeof(SerializeField), true)) && Copyable(f.FieldType);
		}

		// The field types the engine's serializer keeps: the rest start from their initial value in a copy.
		static bool Copyable(Type t)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || t.Namespace == "UnityEngine") return true;
			if (t.IsArray) return Copyable(t.GetElementType());
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Copyable(t.GetGenericArguments()[0]);
			return t.Namespace?.StartsWith("System") != true && t.IsSerializable;
		}

		static void CopyFields(object from, object to, Dictionary<object, object> map)
		{
			for (Type t = from.GetType(); t != null && t != typeof(Object); t = t.BaseType)
			{
				bool engineType = t.Namespace == "UnityEngine" || t.Namespace?.StartsWith("TNet") == true;
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (Serialized(f, engineType)) f.SetValue(to, CloneValue(f.GetValue(from), map, false));
			}
		}

		static object CloneValue(object value, Dictionary<object, object> map, bool copyAsset)
		{
			if (value == null) return null;
			// The map keeps references shared: two fields pointing to one plain serializable
			// object end up pointing to one copy, and a null field stays null. The engine's
			// serializer copies such an object once per field and fills a null field of a
			// serializable class with a new instance.
			if (map.TryGetValue(value, out object mapped)) return mapped;
			Type t = value.GetType();
			if (t.IsPrimitive || t.IsEnum || value is string || value is Delegate) return value;
			if (value is Object && !copyAsset) return value;
			if (value is Array a)
			{
				Array copy = (Array)a.Clone();
				for (int i = 0; i < a.Length; i++) copy.SetValue(CloneValue(a.GetValue(i), map, false), i);
				return copy;
			}
			if (value is IList list && t.IsGenericType)
			{
				IList copy = (IList)Activator.CreateInstance(t);
				foreach (object item in list) copy.Add(CloneValue(item, map, false));
				return copy;
			}
			if (t.IsValueType) return value;
			object made = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
				? Activator.CreateInstance(t, true) : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t);
			if (!t.IsValueType) map[value] = made;
			CopyFields(value, made, map);
			if (value is Object o) ((Object)made).name = o.name;
			return made;
		}
	}
}
