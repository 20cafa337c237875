// Stand-in for the Unity engine (player loop): EngineHost drives frames, messages, coroutines, scenes and resources.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	/// <summary>
	/// EngineHost holds all scene state in static lists: objects, behaviours, pending Start calls,
	/// coroutines, invokes and timed destroys, and Reset clears all of it. Frame(deltaTime) runs
	/// one frame in a fixed order. It first does any pending scene load, swaps the input buffers,
	/// runs Start for newly enabled behaviours, then takes fixed steps with FixedUpdate and
	/// Rigidbody stepping. After that come Update, due Invokes, coroutines waiting a frame,
	/// LateUpdate, end-of-frame coroutines, due destroys and a requested scene load. Build and
	/// Clone raise defer, so behaviours added meanwhile get Awake and OnEnable only once the whole
	/// tree exists. Messages are found by reflection and cached per type, name and argument count.
	/// </summary>
	public static class EngineHost
	{
		internal sealed class Invocation { internal MonoBehaviour owner; internal string method; internal double at; }

		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>(), starts = new List<MonoBehaviour>(), pendings = new List<MonoBehaviour>();
		internal static readonly List<Coroutine> routines = new List<Coroutine>();
		internal static readonly List<Invocation> invokes = new List<Invocation>();
		internal static readonly List<(Object obj, double at)> destroys = new List<(Object, double)>();
		internal static readonly Dictionary<int, (string name, Action build)> scenes = new Dictionary<int, (string, Action)>();
		internal static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();
		internal static HashSet<KeyCode> keys = new HashSet<KeyCode>(), nextKeys = new HashSet<KeyCode>();
		internal static int touches, nextTouches, defer;
		internal static object sceneToLoad;
		internal static Scene scene = new Scene { name = "", buildIndex = -1 };
		internal static GameObject creating;
		static double fixedAcc;
		static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();

		public static string ResourcesFolder = Path.Combine(AppContext.BaseDirectory, "Resources");
		public static string PersistentDataPath = Path.Combine(AppContext.BaseDirectory, "PersistentData");
		public static readonly List<string> Log = new List<string>();
		public static bool Quiet, QuitRequested;
		public static string LastOpenedUrl;

		public static void Reset()
		{
			foreach (GameObject g in objects.Where(g => g.tf.parent == null).ToList()) DestroyNow(g);
			objects.Clear(); behaviours.Clear(); starts.Clear(); pendings.Clear(); routines.Clear(); invokes.Clear(); destroys.Clear();
			scenes.Clear(); assets.Clear(); keys.Clear(); nextKeys.Clear();
			touches = nextTouches = defer = 0;
			sceneToLoad = null;
			scene = new Scene { name = "", buildIndex = -1 };
			Time.Reset();
			fixedAcc = 0;
			Log.Clear();
			QuitRequested = false;
			LastOpenedUrl = null;
			Application.targetFrameRate = -1;
			Screen.sleepTimeout = SleepTimeout.SystemSetting;
		}

		public static void RegisterScene(int buildIndex, string name, Action build) => scenes[buildIndex] = (name, build);

		public static void Build(Action build)
		{
			defer++;
			try { build(); }
			finally { EndDefer(); }
		}

		public static GameObject RegisterPrefab(string path, GameObject go) => (GameObject)(assets[path] = MakeAsset(go));

		public static GameObject MakeAsset(GameObject go)
		{
			go.tf.Detach();
			foreach (GameObject g in go.tf.Tree()) g.asset = true;
			RefreshTree(go);
			return go;
		}

		// After Application.Quit no frame runs any more, as the player shuts down.
		public static void Frame(float deltaTime)
		{
			if (QuitRequested) return;
			// A load asked for between frames (a typed line) is done before this frame's updates.
			if (sceneToLoad != null) LoadNow();
			WWW.WaitPending(10f);
			(keys, nextKeys) = (nextKeys, keys);
			nextKeys.Clear();
			touches = nextTouches;
			nextTouches = 0;
			Time.Advance(deltaTime);
			RunStarts();
			for (fixedAcc += Time.deltaTime; fixedAcc >= Time.fixedDeltaTime - 1e-6; fixedAcc -= Time.fixedDeltaTime)
			{
				Time.inFixed = true;
				try
				{
					Each("FixedUpdate");
					foreach (Rigidbody r in FindAll(typeof(Rigidbody), false)) r.Step(Time.fixedDeltaTime);
				}
				finally { Time.inFixed = false; }
			}
			RunStarts();
			Each("Update");
			foreach (Invocation i in invokes.Where(i => i.at <= Time.timeAsDouble).OrderBy(i => i.at).ToList())
			{
				invokes.Remove(i);
				if (i.owner && !Send(i.owner, i.method)) Debug.LogError("Trying to Invoke method: " + i.owner.GetType().Name + "." + i.method + " couldn't be called.");
			}
			Tick(false);
			Each("LateUpdate");
			Tick(true);
			var due = destroys.Where(d => d.at <= Time.timeAsDouble).ToList();
			destroys.RemoveAll(d => d.at <= Time.timeAsDouble);
			foreach (var d in due) DestroyNow(d.obj);
			if (sceneToLoad != null) LoadNow();
			keys.Clear();
			touches = 0;
			behaviours.RemoveAll(b => b.destroyed);
			routines.RemoveAll(c => c.done);
		}

		public static void Run(float seconds, float deltaTime = 0.02f)
		{
			for (int n = Math.Max(1, (int)Math.Ceiling(seconds / deltaTime - 1e-3)); n > 0; n--) Frame(deltaTime);
		}

		public static bool RunUntil(Func<bool> done, float maxSeconds = 30f)
		{
			for (double end = Time.timeAsDouble + maxSeconds; !done(); Frame(0.02f))
				if (Time.timeAsDouble >= end) return false;
			return true;
		}

		public static void KeyDown(KeyCode key) => nextKeys.Add(key);
		public static void Touch() => nextTouches++;

		public static void Pause(bool paused) => Broadcast("OnApplicationPause", paused);

		public static void Quit()
		{
			Broadcast("OnApplicationQuit");
			QuitRequested = true;
			WWW.WaitPending(10f);
		}

		public static void Broadcast(string method, params object[] args)
		{
			foreach (GameObject g in objects.Where(g => g.activeInHierarchy).ToList())
				foreach (MonoBehaviour b in g.comps.OfType<MonoBehaviour>().ToList())
					if (b) Send(b, method, args);
		}

		// ---- object model ----

		internal static Component Create(GameObject go, Type type)
		{
			GameObject prev = creating;
			creating = go;
			try { return (Component)Activator.CreateInstance(type, true); }
			finally { creating = prev; }
		}

		internal static void Added(MonoBehaviour b)
		{
			behaviours.Add(b);
			if (defer > 0) { b.pending = true; pendings.Add(b); }
			else Refresh(b);
		}

		static void EndDefer()
		{
			if (--defer > 0) return;
			var list = pendings.ToList();
			pendings.Clear();
			foreach (MonoBehaviour b in list) b.pending = false;
			foreach (MonoBehaviour b in list) Refresh(b);
		}

		internal static void RefreshTree(GameObject go)
		{
			foreach (GameObject g in go.tf.Tree().ToList())
				foreach (MonoBehaviour b in g.comps.OfType<MonoBehaviour>().ToList()) Refresh(b);
		}

		internal static void Refresh(MonoBehaviour b)
		{
			if (b.pending || b.destroyed) return;
			bool active = b.gameObject.activeInHierarchy && !b.gameObject.dying;
			if (active && !b.awoken)
			{
				b.awoken = true;
				Send(b, "Awake");
				active = b.gameObject.activeInHierarchy && !b.destroyed;
			}
			if (active && b.enabled && !b.live)
			{
				b.live = true;
				Send(b, "OnEnable");
				if (!b.started && !starts.Contains(b)) starts.Add(b);
			}
			else if ((!active || !b.enabled) && b.live)
			{
				b.live = false;
				Send(b, "OnDisable");
			}
			if (!active) b.StopAllCoroutines();
		}

		static void RunStarts()
		{
			while (starts.Count > 0)
			{
				var list = starts.ToList();
				starts.Clear();
				foreach (MonoBehaviour b in list)
					if (b.live && !b.started) { b.started = true; Send(b, "Start"); }
			}
		}

		static void Each(string message)
		{
			foreach (MonoBehaviour b in behaviours.ToList())
				if (b.live && b.started) Send(b, message);
		}

		internal static void DestroyNow(Object o)
		{
			if (ReferenceEquals(o, null) || o.destroyed || o.dying) return;
			if (o is Transform) { Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead."); return; }
			GameObject go = o as GameObject;
			var gos = go != null ? go.tf.Tree().ToList() : new List<GameObject>();
			var comps = go != null ? gos.SelectMany(g => g.comps).ToList() : o is Component oc ? new List<Component> { oc } : new List<Component>();
			foreach (GameObject g in gos) g.dying = true;
			foreach (Component c in comps) c.dying = true;
			foreach (MonoBehaviour b in comps.OfType<MonoBehaviour>())
				if (b.live) { b.live = false; Send(b, "OnDisable"); }
			foreach (MonoBehaviour b in comps.OfType<MonoBehaviour>())
				if (b.awoken) Send(b, "OnDestroy");
			foreach (Component c in comps)
			{
				c.gameObject.comps.Remove(c);
				if (c is MonoBehaviour b) { b.StopAllCoroutines(); b.CancelInvoke(); }
			}
			go?.tf.Detach();
			foreach (GameObject g in gos) objects.Remove(g);
			foreach (Object x in comps.Concat<Object>(gos).Append(o)) x.destroyed = true;
		}

		internal static Object[] FindAll(Type type, bool all)
		{
			var found = new List<Object>();
			foreach (GameObject g in objects)
			{
				if (!all && !g.activeInHierarchy) continue;
				if (type.IsInstanceOfType(g)) found.Add(g);
				found.AddRange(g.comps.Where(type.IsInstanceOfType));
			}
			Array a = Array.CreateInstance(type, found.Count);
			for (int i = 0; i < found.Count; i++) a.SetValue(found[i], i);
			return (Object[])a;
		}

		// ---- messages ----

		internal static MethodInfo Method(Type type, string name, int argc)
		{
			if (methods.TryGetValue((type, name, argc), out MethodInfo found)) return found;
			var all = new List<MethodInfo>();
			for (Type t = type; t != null && t != typeof(Object); t = t.BaseType)
				all.AddRange(t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).Where(m => m.Name == name));
			found = all.FirstOrDefault(m => m.GetParameters().Length == argc) ?? all.FirstOrDefault(m => m.GetParameters().Length == 0) ?? all.FirstOrDefault();
			return methods[(type, name, argc)] = found;
		}

		internal static object Call(object target, MethodInfo m, object[] args)
		{
			ParameterInfo[] ps = m.GetParameters();
			var a = new object[ps.Length];
			for (int i = 0; i < ps.Length; i++) a[i] = i < args.Length ? args[i] : ps[i].HasDefaultValue ? ps[i].DefaultValue : null;
			try { return m.Invoke(target, a); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
			catch (ArgumentException e) { Debug.LogException(e); }
			return null;
		}

		static bool Send(MonoBehaviour b, string name, params object[] args)
		{
			MethodInfo m = Method(b.GetType(), name, args.Length);
			if (m != null) Call(b, m, args);
			return m != null;
		}

		internal static void Message(IEnumerable<GameObject> gos, string name, object value, SendMessageOptions options)
		{
			bool any = false;
			foreach (GameObject g in gos.Where(g => g.activeInHierarchy).ToList())
				foreach (MonoBehaviour b in g.comps.OfType<MonoBehaviour>().ToList())
					any |= Send(b, name, value == null ? new object[0] : new[] { value });
			if (!any && options == SendMessageOptions.RequireReceiver) Debug.LogError("SendMessage " + name + " has no receiver!");
		}

		// ---- coroutines ----

		internal static Coroutine StartRoutine(MonoBehaviour owner, IEnumerator e)
		{
			if (!owner.gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				return null;
			}
			var c = new Coroutine { owner = owner };
			c.stack.Push(e);
			routines.Add(c);
			Step(c);
			return c;
		}

		static void Step(Coroutine c)
		{
			while (!c.done)
			{
				if (c.stack.Count == 0 || !c.owner) { c.done = true; return; }
				IEnumerator e = c.stack.Peek();
				bool more;
				try { more = e.MoveNext(); }
				catch (Exception x) { Debug.LogException(x); c.done = true; return; }
				if (!more) { c.stack.Pop(); continue; }
				object y = e.Current;
				if (y is IEnumerator n && !(y is CustomYieldInstruction)) { c.stack.Push(n); continue; }
				c.wait = y;
				c.frame = Time.frameCount;
				if (y is WaitForSeconds w) c.until = Time.timeAsDouble + w.seconds;
				return;
			}
		}

		static void Tick(bool endOfFrame)
		{
			foreach (Coroutine c in routines.ToList())
			{
				if (c.done || (c.wait is WaitForEndOfFrame) != endOfFrame) continue;
				bool ready = c.wait switch
				{
					WaitForEndOfFrame _ => true,
					WaitForSeconds _ => Time.timeAsDouble >= c.until - 1e-6,
					Coroutine o => o.done,
					CustomYieldInstruction y => !y.keepWaiting,
					_ => c.frame < Time.frameCount
				};
				if (ready) Step(c);
			}
		}

		// ---- scenes ----

		static void LoadNow()
		{
			object target = sceneToLoad;
			sceneToLoad = null;
			var found = scenes.Where(s => target is int i ? s.Key == i : s.Value.name == (string)target).ToList();
			if (found.Count == 0) { Debug.LogError("Scene '" + target + "' couldn't be loaded because it has not been added to the build settings."); return; }
			foreach (GameObject g in objects.Where(g => g.tf.parent == null && !g.keep && !g.asset).ToList()) DestroyNow(g);
			scene = new Scene { name = found[0].Value.name, buildIndex = found[0].Key };
			Build(found[0].Value.build);
		}

		// ---- Instantiate ----

		internal static Object Clone(Object original, Vector3 position, Quaternion rotation)
		{
			if (!original) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject src = original as GameObject ?? ((Component)original).gameObject;
			var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			defer++;
			try
			{
				GameObject root = CloneTree(src, map);
				root.name = src.name + "(Clone)";
				root.tf.localPosition = position;
				root.tf.localRotation = rotation;
				foreach (var kv in map.ToList())
					if (kv.Key is Component c) CopyFields(c, kv.Value, map);
			}
			finally { EndDefer(); }
			return (Object)map[original];
		}

		static GameObject CloneTree(GameObject src, Dictionary<object, object> map)
		{
			var g = new GameObject(src.name, src.tf.GetType()) { active = src.active, tag = src.tag };
			map[src] = g;
			map[src.tf] = g.tf;
			g.tf.localPosition = src.tf.localPosition;
			g.tf.localRotation = src.tf.localRotation;
			g.tf.localScale = src.tf.localScale;
			foreach (Component c in src.comps.Skip(1))
			{
				Component n = Create(g, c.GetType());
				g.comps.Add(n);
				map[c] = n;
				if (n is Behaviour nb) nb.enabled = ((Behaviour)c).enabled;
				if (n is MonoBehaviour b) Added(b);
			}
			foreach (Transform t in src.tf.children) CloneTree(t.gameObject, map).tf.Attach(g.tf);
			return g;
		}

		static readonly Type[] bases = { typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour), typeof(Transform), typeof(object) };

		static void CopyFields(object src, object dst, Dictionary<object, object> map)
		{
			for (Type t = src.GetType(); !bases.Contains(t); t = t.BaseType)
			{
				bool own = t.Assembly == typeof(Object).Assembly;
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (typeof(Delegate).IsAssignableFrom(f.FieldType) || f.IsDefined(typeof(NonSerializedAttribute))) continue;
					// For types outside this assembly, this stub copies only public, non-readonly
					// fields of serializable types, unlike Unity's Instantiate, which also copies
					// private fields marked with SerializeField; here such fields keep their
					// constructor values in the clone.
					if (own || f.IsPublic && !f.IsInitOnly && Serialized(f.FieldType))
						f.SetValue(dst, Remap(f.GetValue(src), map));
				}
			}
		}

		static bool Serialized(Type t) =>
			t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || typeof(UnityEventBase).IsAssignableFrom(t)
			|| t.IsArray && Serialized(t.GetElementType())
			|| t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) && Serialized(t.GetGenericArguments()[0])
			|| t.IsClass && t.IsDefined(typeof(SerializableAttribute), false) && !t.IsAbstract && t.Assembly != typeof(object).Assembly;

		static object Remap(object v, Dictionary<object, object> map)
		{
			if (v == null || v is string || v.GetType().IsValueType) return v;
			if (map.TryGetValue(v, out object m)) return m;
			switch (v)
			{
				case Object _: return v;
				case UnityEventBase e: return e.CloneRemapped(x => x != null && map.TryGetValue(x, out object y) ? y : x);
				case Array a:
					Array na = (Array)a.Clone();
					for (int i = 0; i < na.Length; i++) na.SetValue(Remap(a.GetValue(i), map), i);
					return na;
				case IList l when v.GetType().IsGenericType:
					var nl = (IList)Activator.CreateInstance(v.GetType());
					foreach (object x in l) nl.Add(Remap(x, map));
					return nl;
				case IDictionary d:
					var nd = (IDictionary)Activator.CreateInstance(v.GetType());
					foreach (DictionaryEntry x in d) nd[x.Key] = Remap(x.Value, map);
					return nd;
			}
			Type t = v.GetType();
			if (!t.IsDefined(typeof(SerializableAttribute), false) || t.Assembly == typeof(object).Assembly || v is Delegate) return v;
			object c = map[v] = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes) != null ? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);
			CopyFields(v, c, map);
			return c;
		}
	}
}
