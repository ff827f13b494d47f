// Stands in for the Unity engine's player loop: scenes, frames and lifecycle calls; the control API for the host and tests.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using Object = UnityEngine.Object;

namespace StandIn
{
	public static class Engine
	{
		/// <summary>
		/// Each Step advances time by exactly this amount, however long it really took, whereas
		/// Unity's frame time varies from frame to frame.
		/// </summary>
		public const float FrameStep = 1f / 30f;
		public static event Action<string> Log;
		public static List<string> Exceptions = new List<string>();
		public static bool QuitRequested;

		static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		static readonly Dictionary<string, Func<GameObject>> prefabBuilders = new Dictionary<string, Func<GameObject>>();
		static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
		internal static readonly List<GameObject> roots = new List<GameObject>();
		internal static readonly List<Component> comps = new List<Component>();
		static readonly List<Behaviour> pending = new List<Behaviour>();
		internal static List<Component> built;
		internal static int prefabDepth;
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal static readonly List<Timer> timers = new List<Timer>();
		internal static readonly List<Object> toDestroy = new List<Object>();
		static readonly List<AsyncOperation> loads = new List<AsyncOperation>();
		static string nextScene;
		static AsyncOperation nextOp;
		internal static string level = "";
		internal static double time, levelTime;
		internal static int frame;
		static readonly object sync = new object();

		static Engine() => WebRedirect.Register();

		public static void RegisterScene(string name, Action build) => scenes[name] = build;
		public static void RegisterPrefab(string path, Func<GameObject> build) { prefabBuilders[path] = build; prefabs.Remove(path); }
		public static IDictionary<string, object> Prefs() => PlayerPrefs.Read();
		public static IEnumerable<GameObject> RootObjects() => Roots();
		internal static GameObject[] Roots() => roots.Where(g => !g.destroyed).ToArray();

		public static void Run(float seconds) { for (int n = Math.Max(1, (int)Math.Ceiling(seconds / FrameStep - 1e-3)); n > 0; n--) Step(); }
		public static bool RunUntil(Func<bool> done, float maxSeconds)
		{
			for (double end = time + maxSeconds; !done(); Step())
				if (time >= end - 1e-6) return false;
			return true;
		}

		public static void Step()
		{
			frame++;
			time += FrameStep;
			InputState.Begin();
			Press();
			for (bool any = true; any;)
			{
				any = false;
				foreach (var b in pending.ToArray())
					if (b.destroyed) pending.Remove(b);
					else if (b.onEnabled) { pending.Remove(b); b.started = any = true; Message(b, "Start"); }
			}
			// FixedUpdate runs exactly once per Step here, while Unity runs it zero or more times
			// per frame on its own fixed timestep.
			Each("FixedUpdate");
			Each("Update");
			foreach (var c in coroutines.ToArray()) if (Ready(c)) Advance(c);
			foreach (var t in timers.Where(t => !t.dead && t.due <= time + 1e-6).OrderBy(t => t.due).ToArray())
			{
				if (t.dead) continue;
				t.dead = true;
				if (t.owner == null) continue;
				try { t.act(); } catch (Exception e) { Report(e); }
			}
			timers.RemoveAll(t => t.dead);
			Each("LateUpdate");
			// Coroutines waiting for the end of the frame resume straight after LateUpdate,
			// because nothing is rendered; Unity resumes them only after the frame is drawn.
			foreach (var c in coroutines.ToArray()) if (c.wait is WaitForEndOfFrame && Alive(c)) Advance(c);
			coroutines.RemoveAll(c => c.done);
			var d = toDestroy.ToArray();
			toDestroy.Clear();
			foreach (var o in d) DestroyNow(o);
			comps.RemoveAll(c => c.destroyed);
			foreach (var op in loads.ToArray())
			{
				// Async load progress is not real: it rises by 0.3 each Step and stops at 0.9, so
				// activation comes on the third Step at the earliest, whereas Unity reports actual
				// loading progress.
				op.progress = Math.Min(0.9f, op.progress + 0.3f);
				if (op.progress >= 0.9f && op.allowSceneActivation) { loads.Remove(op); nextScene = op.scene; nextOp = op; }
			}
			if (nextScene != null) Load();
			InputState.End();
		}

		static void Each(string method)
		{
			foreach (var c in comps.ToArray()) if (c.onEnabled && c.started && !c.destroyed) Message(c, method);
		}

		// Scenes
		internal static AsyncOperation RequestLoad(string name, bool async)
		{
			if (name == null || !scenes.ContainsKey(name)) { Write("[Error] Scene '" + name + "' is not registered (missing)"); return null; }
			if (!async) { nextScene = name; nextOp = null; return null; }
			var op = new AsyncOperation { scene = name };
			loads.Add(op);
			return op;
		}

		static void Load()
		{
			string name = nextScene;
			var op = nextOp;
			nextScene = null; nextOp = null;
			foreach (var g in Roots()) if (!g.keep) DestroyNow(g);
			comps.RemoveAll(c => c.destroyed);
			level = name;
			levelTime = time;
			built = new List<Component>();
			try { scenes[name](); } catch (Exception e) { Report(e); }
			var b = built;
			built = null;
			foreach (var c in b) Wake(c);
			if (op != null) { op.isDone = true; op.progress = 1; }
		}

		internal static GameObject Prefab(string path)
		{
			if (prefabs.TryGetValue(path, out var g) && g != null) return g;
			if (!prefabBuilders.TryGetValue(path, out var build)) return null;
			prefabDepth++;
			try { g = build(); } catch (Exception e) { Report(e); } finally { prefabDepth--; }
			return prefabs[path] = g;
		}

		// Lifecycle
		internal static void Wake(Component c)
		{
			if (!(c is Behaviour b) || c.destroyed || c.go.prefab || built != null || !c.go.activeInHierarchy) return;
			if (!b.awoken) { b.awoken = true; Message(b, "Awake"); }
			Enable(b);
		}
		internal static void Enable(Behaviour b)
		{
			if (b.onEnabled || !b.awoken || !b.on || b.destroyed || !b.go.activeInHierarchy) return;
			b.onEnabled = true;
			Message(b, "OnEnable");
			if (!b.started && !pending.Contains(b)) pending.Add(b);
		}
		internal static void Disable(Behaviour b)
		{
			if (!b.onEnabled) return;
			b.onEnabled = false;
			Message(b, "OnDisable");
		}
		internal static void Activate(GameObject go)
		{
			if (go.prefab || built != null) return;
			foreach (var c in go.comps.ToArray()) Wake(c);
			foreach (var t in go.transform.children.ToArray()) if (t.go.active) Activate(t.go);
		}
		internal static void Deactivate(GameObject go)
		{
			if (go.prefab || built != null) return;
			foreach (var t in go.transform.children.ToArray()) if (t.go.active) Deactivate(t.go);
			foreach (var c in go.comps.ToArray()) if (c is Behaviour b) Disable(b);
			foreach (var c in coroutines) if (c.owner.go == go) c.done = true;
		}
		internal static void DestroyNow(Object o)
		{
			if (o.destroyed) return;
			if (o is GameObject g)
			{
				if (g.activeInHierarchy) Deactivate(g);
				var all = g.Tree(true).ToArray();
				foreach (var x in all) foreach (var c in x.comps.ToArray()) if (c.awoken) Message(c, "OnDestroy");
				if (g.transform.up != null) g.transform.up.children.Remove(g.transform); else roots.Remove(g);
				foreach (var x in all) { x.destroyed = true; foreach (var c in x.comps) c.destroyed = true; }
			}
			else if (o is Component c)
			{
				if (c is Transform) return;
				if (c is Behaviour b) Disable(b);
				if (c.awoken) Message(c, "OnDestroy");
				c.go.comps.Remove(c);
				c.destroyed = true;
			}
			else o.destroyed = true;
		}

		// Coroutines and timers
		internal static Coroutine StartCoroutine(MonoBehaviour mb, IEnumerator routine)
		{
			if (!mb.go.activeInHierarchy) { Debug.LogError("Coroutine couldn't be started because the the game object '" + mb.name + "' is inactive!"); return null; }
			var c = new Coroutine { owner = mb };
			c.stack.Push(routine);
			coroutines.Add(c);
			Advance(c);
			return c;
		}
		static bool Alive(Coroutine c)
		{
			if (!c.done && (c.owner == null || !c.owner.go.activeInHierarchy)) c.done = true;
			return !c.done;
		}
		static bool Ready(Coroutine c)
		{
			if (!Alive(c) || c.frame > frame) return false;
			switch (c.wait)
			{
				case WaitForEndOfFrame _: return false;
				case WaitForSeconds _: return time >= c.until - 1e-6;
				case WWW w: return w.isDone;
				case AsyncOperation a: return a.isDone;
				case Coroutine o: return o.done;
				default: return true;
			}
		}
		static void Advance(Coroutine c)
		{
			c.wait = null;
			while (!c.done)
			{
				var e = c.stack.Peek();
				bool more;
				try { more = e.MoveNext(); } catch (Exception x) { Report(x); c.done = true; return; }
				if (c.done) return;
				if (!more) { c.stack.Pop(); c.done = c.stack.Count == 0; continue; }
				if (e.Current is IEnumerator n) { c.stack.Push(n); continue; }
				c.wait = e.Current;
				c.frame = frame + 1;
				if (c.wait is WaitForSeconds w) c.until = time + w.seconds;
				return;
			}
		}

		internal sealed class Timer
		{
			public Object owner;
			public double due;
			public Action act;
			public bool dead;
		}
		internal static void After(Object owner, float seconds, Action act) => timers.Add(new Timer { owner = owner, due = time + seconds, act = act });

		// Calls by name
		static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
		static MethodInfo Method(Type type, string name, int argc)
		{
			lock (methods)
			{
				if (methods.TryGetValue((type, name, argc), out var m)) return m;
				for (var t = type; m == null && t != null && t != typeof(Component); t = t.BaseType)
					m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
						.FirstOrDefault(x => x.Name == name && !x.IsGenericMethod && x.GetParameters().Length == argc);
				return methods[(type, name, argc)] = m;
			}
		}
		static object Call(object target, MethodInfo m, object[] args)
		{
			try { return m.Invoke(target, BindingFlags.DoNotWrapExceptions, null, args, null); }
			catch (Exception e) { Report(e); return null; }
		}
		internal static void Message(Component c, string name, params object[] args)
		{
			var m = Method(c.GetType(), name, args.Length);
			if (m == null && args.Length > 0 && (m = Method(c.GetType(), name, 0)) != null) args = new object[0];	// a message may omit its parameter
			if (m != null && Call(c, m, args) is IEnumerator e && c is MonoBehaviour mb) StartCoroutine(mb, e);
		}
		internal static object Invoke(Object target, string name, object arg, out bool found)
		{
			var m = Method(target.GetType(), name, arg == null ? 0 : 1) ?? Method(target.GetType(), name, arg == null ? 1 : 0);
			found = m != null;
			if (!found) return null;
			var ps = m.GetParameters();
			if (ps.Length == 1 && arg == null && ps[0].ParameterType.IsValueType) arg = Activator.CreateInstance(ps[0].ParameterType);
			return Call(target, m, ps.Length == 0 ? null : new[] { arg });
		}
		internal static bool CallByName(Object target, string name, object arg)
		{
			if (Invoke(target, name, arg, out bool found) is IEnumerator e && target is MonoBehaviour mb) StartCoroutine(mb, e);
			return found;
		}

		// Logging
		internal static void Write(string line)
		{
			lock (sync) Log?.Invoke(line);
		}
		internal static void Report(Exception e)
		{
			string s = e.GetType().Name + ": " + e.Message, at = e.StackTrace?.Split('\n')[0].Trim();
			lock (sync) Exceptions.Add(s);
			Write("[Exception] " + s + (at == null ? "" : "\n  " + at));
		}

		// Host controls
		public static void Tap(GameObject go)
		{
			if (go == null || !go.activeInHierarchy) { Write("[Warning] Tap: the object is missing or inactive"); return; }
			// Tap reaches the object directly, with no raycast, so anything covering it, a missing
			// collider or a CanvasGroup that blocks raycasts does not stop it, unlike real input
			// in Unity.
			var ev = new PointerEventData { position = ToScreen(go.transform.position), pointerEnter = go };
			Bubble<IPointerDownHandler>(go, h => h.OnPointerDown(ev));
			Mouse(go, "OnMouseDown");
			Bubble<IPointerUpHandler>(go, h => h.OnPointerUp(ev));
			Bubble<IPointerClickHandler>(go, h => h.OnPointerClick(ev));
			Mouse(go, "OnMouseUpAsButton");
		}
		public static void Drag(GameObject go, Vector2 delta)
		{
			if (go == null || !go.activeInHierarchy) { Write("[Warning] Drag: the object is missing or inactive"); return; }
			Vector2 start = ToScreen(go.transform.position);
			var ev = new PointerEventData { position = start, pointerEnter = go };
			Bubble<IBeginDragHandler>(go, h => h.OnBeginDrag(ev));
			ev.position = start + delta; ev.delta = delta;
			Bubble<IDragHandler>(go, h => h.OnDrag(ev));
			Bubble<IEndDragHandler>(go, h => h.OnEndDrag(ev));
		}
		// The raw pointer's press and release reach the collider under it, as the engine's mouse events and physics raycaster do.
		static GameObject pressed;
		static void Press()
		{
			if (!(InputState.down || InputState.up) || !(Camera.main is Camera c)) return;
			Vector3 o = c.ScreenToWorldPoint(InputState.pos);
			// The ray starts at the pointer's world point at the camera's depth and runs along
			// world +z, whatever the camera's rotation or projection, whereas Unity casts the
			// camera's own ray through the pointer.
			GameObject hit = Physics.Raycast(new Vector3(o.x, o.y, c.transform.position.z), Vector3.forward, out var h) ? h.collider.gameObject : null;
			var ev = new PointerEventData { position = InputState.pos, pointerEnter = hit };
			if (InputState.down && (pressed = hit) != null) { Bubble<IPointerDownHandler>(hit, x => x.OnPointerDown(ev)); Mouse(hit, "OnMouseDown"); }
			if (!InputState.up || pressed == null) return;
			Bubble<IPointerUpHandler>(pressed, x => x.OnPointerUp(ev));
			if (pressed == hit) Mouse(hit, "OnMouseUpAsButton");
			pressed = null;
		}
		static void Mouse(GameObject go, string name)
		{
			foreach (var mb in go.GetComponents<MonoBehaviour>()) if (mb.isActiveAndEnabled) Message(mb, name);
		}
		static void Bubble<T>(GameObject go, Action<T> act)
		{
			for (var t = go.transform; t != null; t = t.parent)
			{
				var hs = t.gameObject.GetComponents<T>().Where(h => !(h is Behaviour b) || b.isActiveAndEnabled).ToArray();
				foreach (var h in hs) try { act(h); } catch (Exception e) { Report(e); }
				if (hs.Length > 0) return;
			}
		}
		internal static Vector2 ToScreen(Vector3 world) => Camera.main is Camera c ? c.WorldToScreenPoint(world) : world;
		internal static Vector3 ToWorld(Vector3 screen) => Camera.main is Camera c ? c.ScreenToWorldPoint(screen) : screen;

		public static void Pause(bool paused)
		{
			foreach (var (name, arg) in new[] { ("OnApplicationPause", paused), ("OnApplicationFocus", !paused) })
				foreach (var c in comps.ToArray())
					if (c is MonoBehaviour mb && mb.awoken && !mb.destroyed && mb.go.activeInHierarchy) Message(mb, name, arg);
		}

		public static void Set(object target, string field, object value)
		{
			for (var t = target.GetType(); t != null; t = t.BaseType)
			{
				const BindingFlags all = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
				var f = t.GetField(field, all);
				var p = f == null ? t.GetProperty(field, all) : null;
				if (f == null && p == null) continue;
				var type = f?.FieldType ?? p.PropertyType;
				if (value is Array a && type.IsArray && !type.IsInstanceOfType(value))
				{
					var n = Array.CreateInstance(type.GetElementType(), a.Length);
					Array.Copy(a, n, a.Length);
					value = n;
				}
				else if (value is IConvertible && !type.IsInstanceOfType(value) && (type.IsPrimitive || type.IsEnum))
					value = type.IsEnum ? Enum.ToObject(type, value) : Convert.ChangeType(value, type);
				if (f != null) f.SetValue(target, value); else p.SetValue(target, value);
				return;
			}
			throw new MissingMemberException(target.GetType().Name, field);
		}
	}
}
