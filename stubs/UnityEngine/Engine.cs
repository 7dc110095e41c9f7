// Stand-in for Unity's engine (UnityEngine), written for this project: the host's API (Engine), the frame loop, coroutines, Invoke, input.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine
{
	public static class Engine
	{
		/// <summary>
		/// Every Frame advances real time by exactly this step (game time by the step times
		/// timeScale), unlike Unity, where frame length follows the rendering rate; at timeScale 1
		/// FixedUpdate therefore runs once per frame.
		/// </summary>
		public const float FrameTime = 0.02f;
		public static string ResourcesRoot = Path.Combine(AppContext.BaseDirectory, "Resources");
		public static string PlayerPrefsPath = Environment.GetEnvironmentVariable("TRAINGAME_PLAYERPREFS") is string p && p.Length > 0 ? p : "playerprefs.txt";
		public static List<Drawn> Drawn = new List<Drawn>();
		public static List<string> Log = new List<string>();
		public static List<string> Played = new List<string>();
		public static bool QuitRequested;

		// the scene
		static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		internal static readonly List<Collider> colliders = new List<Collider>();
		internal static readonly List<Rigidbody> bodies = new List<Rigidbody>();
		static readonly List<Camera> cameras = new List<Camera>();
		static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		internal static string pendingLevel, loadedLevelName = "";
		internal static int building;
		static readonly List<Object> doomed = new List<Object>();
		static readonly List<Action> later = new List<Action>();

		// clocks
		internal static double time, realtime, fixedTime;
		internal static float deltaTime = FrameTime, fixedDeltaTime = FrameTime, timeScale = 1;
		internal static int frameCount;
		internal static bool inFixed;

		// input and GUI
		class MouseEvent { public int kind; public float x, y; } // 0 click, 1 press, 2 move, 3 release
		static readonly Queue<MouseEvent> mouseQueue = new Queue<MouseEvent>();
		static readonly List<KeyCode> keyQueue = new List<KeyCode>();
		internal static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
		internal static bool mDown, mUp, mHeld, inGui, clickUsed;
		static bool pressHeld;
		internal static Vector3 mousePos;
		static GameObject pressTarget;
		internal static List<Drawn> drawing = new List<Drawn>();

		// ---- host API ----
		public static void Note(string line)
		{
			lock (Log) Log.Add(line);
		}

		public static void RegisterScene(string name, Action build) => scenes[name] = build;

		public static void Later(Action action) { lock (later) later.Add(action); }
		public static void Click(float x, float y) { lock (mouseQueue) mouseQueue.Enqueue(new MouseEvent { kind = 0, x = x, y = y }); }
		// a swipe over three frames: press at the first point, move to the second, release there
		public static void Drag(float x0, float y0, float x1, float y1)
		{
			lock (mouseQueue)
			{
				mouseQueue.Enqueue(new MouseEvent { kind = 1, x = x0, y = y0 });
				mouseQueue.Enqueue(new MouseEvent { kind = 2, x = x1, y = y1 });
				mouseQueue.Enqueue(new MouseEvent { kind = 3, x = x1, y = y1 });
			}
		}
		public static void Key(KeyCode key) { lock (keyQueue) keyQueue.Add(key); }

		public static void Run(float seconds)
		{
			int n = (int)Math.Ceiling(seconds / FrameTime - 1e-4);
			for (int i = 0; i < n; i++) Frame();
		}

		public static void Reset()
		{
			foreach (var g in objects) { g.destroyed = true; foreach (var c in g.comps) c.destroyed = true; }
			objects.Clear(); behaviours.Clear(); colliders.Clear(); bodies.Clear(); cameras.Clear();
			routines.Clear(); invokes.Clear(); doomed.Clear();
			lock (later) later.Clear();
			lock (mouseQueue) mouseQueue.Clear();
			lock (keyQueue) keyQueue.Clear();
			keys.Clear();
			mDown = mUp = mHeld = pressHeld = inGui = clickUsed = false;
			pressTarget = null; mousePos = Vector3.zero;
			time = realtime = fixedTime = 0;
			frameCount = 0; timeScale = 1; deltaTime = fixedDeltaTime = FrameTime;
			pendingLevel = null; loadedLevelName = ""; building = 0;
			Drawn = new List<Drawn>(); drawing = new List<Drawn>();
			lock (Log) Log.Clear();
			Played.Clear();
			QuitRequested = false;
			Physics.pairs.Clear();
			AudioListener.volume = 1; AudioListener.pause = false;
			GUI.ResetState();
			PlayerPrefs.Load();
		}

		public static void Frame()
		{
			frameCount++;
			realtime += FrameTime;
			float dt = FrameTime * timeScale;
			time += dt;
			deltaTime = dt;
			TakeInput();

			Action[] actions;
			lock (later) { actions = later.ToArray(); later.Clear(); }
			foreach (var a in actions)
				try { a(); } catch (Exception e) { LogException(e, "Later"); }

			if (pendingLevel != null) LoadPending();
			AwakePending();

			while (fixedTime + fixedDeltaTime <= time + 1e-7)
			{
				fixedTime += fixedDeltaTime;
				inFixed = true; deltaTime = fixedDeltaTime;
				RunStarts();
				Phase("FixedUpdate");
				Physics.Step(fixedDeltaTime);
				inFixed = false;
			}
			deltaTime = dt;

			RunStarts();
			Phase("Update");
			RunRoutines();
			RunInvokes();
			Pick();
			DoGui();

			foreach (var d in doomed.ToArray()) { doomed.Remove(d); DestroyNow(d); }
			Clean();
		}

		// ---- scene bookkeeping ----
		internal static void Register(GameObject g) => objects.Add(g);
		internal static void Track(Component c)
		{
			if (c is MonoBehaviour mb) behaviours.Add(mb);
			else if (c is Collider col) colliders.Add(col);
			else if (c is Rigidbody rb) bodies.Add(rb);
			else if (c is Camera cam) cameras.Add(cam);
		}
		internal static IEnumerable<GameObject> Objects() => objects.Where(g => !g.destroyed).ToArray();
		internal static IEnumerable<Object> FindAll(Type type)
		{
			foreach (var g in Objects())
			{
				if (!g.activeInHierarchy) continue;
				if (type.IsInstanceOfType(g)) yield return g;
				foreach (var c in g.comps.ToArray())
					if (!c.destroyed && type.IsInstanceOfType(c)) yield return c;
			}
		}
		internal static Camera MainCamera()
		{
			var live = cameras.Where(c => !c.destroyed && c.enabled && c.gameObject.activeInHierarchy).ToList();
			// With no live camera tagged MainCamera this falls back to the first live camera,
			// unlike Unity's Camera.main, which then gives null.
			return live.FirstOrDefault(c => c.gameObject.tag == "MainCamera") ?? live.FirstOrDefault();
		}
		static void Clean()
		{
			objects.RemoveAll(o => o.destroyed);
			behaviours.RemoveAll(o => o.destroyed);
			colliders.RemoveAll(o => o.destroyed);
			bodies.RemoveAll(o => o.destroyed);
			cameras.RemoveAll(o => o.destroyed);
		}

		static void LoadPending()
		{
			string name = pendingLevel;
			pendingLevel = null;
			if (!scenes.TryGetValue(name, out var build) && !scenes.TryGetValue("*", out build))
			{
				Note("Error: Level '" + name + "' couldn't be loaded because it has not been added to the build settings.");
				return;
			}
			foreach (var g in objects.ToArray())
				if (!g.destroyed && g.transform.parentT == null) DestroyNow(g);
			Clean();
			loadedLevelName = name;
			building++;
			try { build(); }
			catch (Exception e) { LogException(e, "scene " + name); }
			finally { building--; }
			AwakePending();
		}

		// ---- script calls ----
		static readonly Dictionary<(Type, string), MethodInfo[]> methodCache = new Dictionary<(Type, string), MethodInfo[]>();
		static readonly HashSet<Type> engineTypes = new HashSet<Type> { typeof(MonoBehaviour), typeof(Behaviour), typeof(Component), typeof(Object), typeof(object) };

		// the most derived declaration of a message method (0 or 1 parameter), public or not
		static MethodInfo[] Methods(Type t, string name)
		{
			lock (methodCache)
			{
				if (methodCache.TryGetValue((t, name), out var found)) return found;
				found = Array.Empty<MethodInfo>();
				for (var c = t; c != null && !engineTypes.Contains(c); c = c.BaseType)
				{
					var ms = c.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
						.Where(m => m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length <= 1).ToArray();
					if (ms.Length > 0) { found = ms; break; }
				}
				methodCache[(t, name)] = found;
				return found;
			}
		}
		internal static MethodInfo Find(Type t, string name, bool hasArg)
		{
			var ms = Methods(t, name);
			if (ms.Length == 0) return null;
			int want = hasArg ? 1 : 0;
			return ms.FirstOrDefault(m => m.GetParameters().Length == want) ?? ms[0];
		}
		internal static object Invoke(object target, MethodInfo m, object value)
		{
			var ps = m.GetParameters();
			object[] args = null;
			if (ps.Length == 1)
			{
				Type pt = ps[0].ParameterType;
				object v = value;
				if (v == null) v = pt.IsValueType ? Activator.CreateInstance(pt) : null;
				else if (!pt.IsInstanceOfType(v) && v is IConvertible)
					try { v = Convert.ChangeType(v, pt, CultureInfo.InvariantCulture); } catch (Exception) { }
				args = new[] { v };
			}
			try { return m.Invoke(target, args); }
			catch (TargetInvocationException e) { ExceptionDispatchInfo.Capture(e.InnerException).Throw(); throw; }
		}
		internal static bool Call(MonoBehaviour mb, string name, object value = null, bool hasArg = false)
		{
			var m = Find(mb.GetType(), name, hasArg);
			if (m == null) return false;
			try
			{
				if (Invoke(mb, m, value) is IEnumerator ie && !mb.destroyed) StartRoutine(mb, ie, name);
			}
			catch (Exception e) { LogException(e, mb.GetType().Name + "." + name); }
			return true;
		}
		internal static bool Message(GameObject g, string name, object value, bool hasArg)
		{
			bool got = false;
			foreach (var c in g.comps.ToArray())
				if (c is MonoBehaviour mb && !mb.destroyed) got |= Call(mb, name, value, hasArg);
			return got;
		}
		internal static void LogException(Exception e, string where)
		{
			while ((e is TargetInvocationException || e is AggregateException) && e.InnerException != null) e = e.InnerException;
			string at = e.StackTrace?.Split('\n').FirstOrDefault()?.Trim();
			Note("Exception: " + e.GetType().FullName + ": " + e.Message + " (in " + where + ")" + (at != null ? " " + at : ""));
		}

		static bool Runs(MonoBehaviour mb) => !mb.destroyed && mb.awoken && mb.enabled && mb.go.activeInHierarchy;
		internal static void Wake(MonoBehaviour mb)
		{
			if (mb.awoken) return;
			mb.awoken = true;
			Call(mb, "Awake");
		}
		static void AwakePending()
		{
			foreach (var mb in behaviours.ToArray())
				if (!mb.awoken && !mb.destroyed && mb.go.activeInHierarchy) Wake(mb);
		}
		static void RunStarts()
		{
			foreach (var mb in behaviours.ToArray())
				if (!mb.started && Runs(mb)) { mb.started = true; Call(mb, "Start"); }
		}
		static void Phase(string name)
		{
			foreach (var mb in behaviours.ToArray())
				if (mb.started && Runs(mb)) Call(mb, name);
		}

		// activation changes of a subtree: Awake on objects that became active, coroutine stop on the others
		internal static void ChangeActive(GameObject g, Action change)
		{
			var sub = GameObject.Subtree(g.transform).Select(t => t.gameObject).ToList();
			var before = sub.Select(o => o.activeInHierarchy).ToList();
			change();
			for (int i = 0; i < sub.Count; i++)
			{
				bool after = sub[i].activeInHierarchy;
				if (after == before[i]) continue;
				foreach (var mb in sub[i].comps.OfType<MonoBehaviour>().ToArray())
				{
					if (!after) StopRoutines(mb, r => true);
					else if (!mb.awoken && building == 0) Wake(mb);
				}
			}
		}

		// ---- coroutines ----
		static readonly List<Coroutine> routines = new List<Coroutine>();
		internal static Coroutine StartRoutine(MonoBehaviour mb, IEnumerator e, string name)
		{
			if (e == null) return null;
			if (mb.go == null || !mb.go.activeInHierarchy)
			{
				Note("Error: Coroutine couldn't be started because the game object '" + mb.name + "' is inactive!");
				return null;
			}
			var r = new Coroutine { owner = mb, routine = e, methodName = name };
			routines.Add(r);
			Step(r);
			return r;
		}
		static void Step(Coroutine r)
		{
			object cur;
			try
			{
				if (!r.routine.MoveNext()) { r.done = true; return; }
				cur = r.routine.Current;
			}
			catch (Exception e) { r.done = true; LogException(e, "coroutine " + (r.methodName ?? r.routine.GetType().Name)); return; }
			r.minFrame = frameCount + 1;
			r.waitFor = cur;
			if (cur is WaitForSeconds w) r.until = time + w.seconds;
			else if (cur is IEnumerator ie) r.waitFor = StartRoutine(r.owner, ie, null);
		}
		static bool Ready(Coroutine r)
		{
			if (frameCount < r.minFrame) return false;
			switch (r.waitFor)
			{
				case WaitForSeconds _: return time >= r.until - 1e-6;
				case WWW w: w.WaitDone(); return true; // the request is waited for at once: the run stays repeatable
				case Coroutine c: return c.done;
				default: return true;
			}
		}
		static void RunRoutines()
		{
			foreach (var r in routines.ToArray())
			{
				if (r.done) continue;
				if (Object.IsNull(r.owner) || !r.owner.go.activeInHierarchy) { r.done = true; continue; }
				if (Ready(r)) Step(r);
			}
			routines.RemoveAll(r => r.done);
		}
		internal static void StopRoutines(MonoBehaviour mb, Func<Coroutine, bool> which)
		{
			foreach (var r in routines) if (ReferenceEquals(r.owner, mb) && which(r)) r.done = true;
		}

		// ---- Invoke ----
		class Invocation { public MonoBehaviour owner; public string name; public double due; public bool dead; }
		static readonly List<Invocation> invokes = new List<Invocation>();
		internal static void AddInvoke(MonoBehaviour mb, string name, float t) => invokes.Add(new Invocation { owner = mb, name = name, due = time + t });
		internal static void CancelInvokes(MonoBehaviour mb, string name)
		{
			foreach (var i in invokes) if (ReferenceEquals(i.owner, mb) && i.name == name) i.dead = true;
		}
		static void RunInvokes()
		{
			foreach (var i in invokes.ToArray())
			{
				if (i.dead) continue;
				if (Object.IsNull(i.owner)) { i.dead = true; continue; }
				if (time + 1e-7 < i.due || !i.owner.go.activeInHierarchy) continue;
				i.dead = true;
				if (!Call(i.owner, i.name)) Note("Error: Trying to Invoke method: " + i.owner.GetType().Name + "." + i.name + " couldn't be called.");
			}
			invokes.RemoveAll(i => i.dead);
		}

		// ---- input, picking, GUI ----
		static void TakeInput()
		{
			mDown = mUp = false;
			mHeld = pressHeld;
			keys.Clear();
			lock (keyQueue) { keys.UnionWith(keyQueue); keyQueue.Clear(); }
			MouseEvent e = null;
			// Only one queued mouse event is taken per frame, and a queued key is down for that
			// frame only.
			lock (mouseQueue) if (mouseQueue.Count > 0) e = mouseQueue.Dequeue();
			if (e == null) return;
			mousePos = new Vector3(e.x, Screen.height - e.y, 0);
			switch (e.kind)
			{
				case 0: mDown = mUp = mHeld = true; break;
				case 1: mDown = mHeld = pressHeld = true; break;
				case 3: mUp = true; mHeld = pressHeld = false; break;
			}
		}
		static void Pick()
		{
			if (mDown)
			{
				pressTarget = null;
				var cam = Camera.main;
				if (cam != null && Physics.Raycast(cam.ScreenPointToRay(mousePos), out var hit)) pressTarget = hit.collider.gameObject;
			}
			// Only OnMouseUp is sent, to the object whose collider was under the press even when
			// the release lands elsewhere; Unity also sends OnMouseDown, OnMouseDrag,
			// OnMouseUpAsButton and the enter, over and exit messages, which never arrive here.
			if (mUp && pressTarget)
			{
				var t = pressTarget;
				pressTarget = null;
				t.SendMessage("OnMouseUp", null, SendMessageOptions.DontRequireReceiver);
			}
		}
		static void DoGui()
		{
			drawing = new List<Drawn>();
			clickUsed = false;
			var list = behaviours.Where(mb => mb.started && Runs(mb) && Find(mb.GetType(), "OnGUI", false) != null)
				.OrderBy(mb => mb.guiDepth).ToArray(); // lower depth is on top and takes the click first
			inGui = true;
			try
			{
				foreach (var mb in list)
				{
					if (!Runs(mb)) continue;
					GUI.ResetState();
					// OnGUI is called once per frame, unlike Unity, which calls it for each GUI
					// event of a frame (layout, repaint and input).
					Call(mb, "OnGUI");
					mb.guiDepth = GUI.depth;
				}
			}
			finally { inGui = false; }
			Drawn = drawing;
		}

		// ---- Instantiate, Destroy ----
		internal static Object Clone(Object original, Vector3 position, Quaternion rotation)
		{
			if (Object.IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
			// Only a GameObject can be cloned: a component passed here fails this cast, while
			// Unity's Instantiate clones the component's object and returns the copied component.
			var src = (GameObject)original;
			var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			var made = new List<(Component from, Component to)>();
			var root = CopyTree(src, null, map, made);
			root.name = src.name + "(Clone)";
			foreach (var (f, c) in made) CopyFields(f, c, map);
			foreach (var (f, c) in made) c.AfterClone();
			root.transform.lp = position;
			root.transform.lr = rotation;
			root.transform.ls = src.transform.lossyScale;
			if (building == 0)
				foreach (var (f, c) in made)
					if (c is MonoBehaviour mb && !mb.destroyed && mb.go.activeInHierarchy) Wake(mb);
			return root;
		}
		static GameObject CopyTree(GameObject s, Transform parent, Dictionary<object, object> map, List<(Component, Component)> made)
		{
			var g = new GameObject(s.name) { tag = s.tag, layer = s.layer };
			g.activeSelfField = s.activeSelfField;
			map[s] = g;
			map[s.transform] = g.transform;
			g.transform.lp = s.transform.lp; g.transform.lr = s.transform.lr; g.transform.ls = s.transform.ls;
			if (parent != null) g.transform.SetParentRaw(parent);
			foreach (var c in s.comps)
			{
				if (c is Transform || c.destroyed) continue;
				var copy = (Component)Activator.CreateInstance(c.GetType(), true);
				g.Attach(copy);
				map[c] = copy;
				made.Add((c, copy));
			}
			foreach (var ch in s.transform.children.ToArray())
				if (!ch.destroyed) CopyTree(ch.gameObject, g.transform, map, made);
			return g;
		}
		static void CopyFields(Component from, Component to, Dictionary<object, object> map)
		{
			if (from is Behaviour fb) ((Behaviour)to).enabled = fb.enabled;
			// Every declared field is copied, private or not, and only references to cloned
			// objects or arrays of them are remapped; Unity copies only serialized fields,
			// deep-copies serializable lists and classes and leaves the rest as the class
			// initializes them, so here a copy shares lists and other objects with its source.
			for (var t = from.GetType(); t != null && !engineTypes.Contains(t); t = t.BaseType)
				foreach (var f in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
				{
					object v = f.GetValue(from);
					if (v is Object o && map.TryGetValue(o, out var m)) v = m;
					else if (v is Array a && typeof(Object).IsAssignableFrom(a.GetType().GetElementType()))
					{
						var na = (Array)a.Clone();
						for (int i = 0; i < na.Length; i++)
							if (na.GetValue(i) is object e && map.TryGetValue(e, out var me)) na.SetValue(me, i);
						v = na;
					}
					f.SetValue(to, v);
				}
		}

		internal static void Destroy(Object o)
		{
			if (!Object.IsNull(o)) doomed.Add(o);
		}
		internal static void DestroyNow(Object o)
		{
			if (Object.IsNull(o)) return;
			if (o is GameObject g)
			{
				var all = GameObject.Subtree(g.transform).Select(t => t.gameObject).ToList();
				foreach (var x in all)
					foreach (var c in x.comps.ToArray()) Ending(c);
				foreach (var x in all) { x.destroyed = true; foreach (var c in x.comps) c.destroyed = true; }
				g.transform.parentT?.children.Remove(g.transform);
			}
			else if (o is Component c)
			{
				Ending(c);
				c.go.comps.Remove(c);
				c.destroyed = true;
			}
		}
		static void Ending(Component c)
		{
			if (c is MonoBehaviour mb && mb.awoken && !mb.destroyed) Call(mb, "OnDestroy");
		}
	}
}
