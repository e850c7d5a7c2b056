// Stands in for the Unity engine: the player loop behind the scenes (lifecycle calls, coroutines, Invoke, Destroy, Instantiate, scene loads).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	internal static class Engine
	{
		internal static readonly List<GameObject> objects = new List<GameObject>();
		static readonly List<MonoBehaviour> startQueue = new List<MonoBehaviour>();
		static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly List<InvokeEntry> invokes = new List<InvokeEntry>();
		static readonly List<Object> destroyQueue = new List<Object>();
		static readonly List<KeyValuePair<Object, float>> timedDestroys = new List<KeyValuePair<Object, float>>();
		static readonly List<SceneLoad> pendingLoads = new List<SceneLoad>();
		internal static string activeSceneName = "";
		internal static int activeSceneIndex;

		class InvokeEntry { public MonoBehaviour target; public string method; public float time; public float repeat; }
		class SceneLoad { public string name; public int index; public bool additive; public AsyncOperation op; }

		// ---- registry ----
		internal static void Register(GameObject g) { lock (objects) objects.Add(g); }
		internal static List<GameObject> SceneObjects() { lock (objects) return objects.Where(g => g.InScene).ToList(); }
		internal static IEnumerable<Object> FindObjects(Type type)
		{
			foreach (var g in SceneObjects())
			{
				if (!g.activeInHierarchy) continue;
				if (type.IsInstanceOfType(g)) yield return g;
				foreach (var c in g.components.ToArray())
					if (!c.destroyed && type.IsInstanceOfType(c)) yield return c;
			}
		}

		// ---- reflection ----
		static readonly Dictionary<string, MethodInfo> methodCache = new Dictionary<string, MethodInfo>();
		// The most derived method of that name with the wanted number of parameters, else one with 0 or 1.
		internal static MethodInfo FindMethod(Type type, string name, int wantParams = 0)
		{
			string key = type.AssemblyQualifiedName + "::" + name + "/" + wantParams;
			MethodInfo found;
			lock (methodCache)
				if (methodCache.TryGetValue(key, out found)) return found;
			MethodInfo fallback = null;
			for (var t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Object) && t != typeof(object); t = t.BaseType)
			{
				foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (m.Name != name || m.IsGenericMethodDefinition) continue;
					int n = m.GetParameters().Length;
					if (n == wantParams) { found = m; break; }
					if (n <= 1 && fallback == null) fallback = m;
				}
				if (found != null) break;
			}
			found = found ?? fallback;
			lock (methodCache) methodCache[key] = found;
			return found;
		}

		static object InvokeMethod(object target, MethodInfo m, object arg, bool hasArg)
		{
			try
			{
				var ps = m.GetParameters();
				object[] args = null;
				if (ps.Length == 1)
				{
					var pt = ps[0].ParameterType;
					args = new[] { hasArg && arg != null ? arg : (pt.IsValueType ? Activator.CreateInstance(pt) : null) };
				}
				return m.Invoke(target, args);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException ?? e);
			}
			catch (ArgumentException e)
			{
				Debug.LogException(e);
			}
			return null;
		}

		internal static object Call(object target, string method)
		{
			var m = FindMethod(target.GetType(), method);
			return m == null || m.GetParameters().Length != 0 ? null : InvokeMethod(target, m, null, false);
		}

		internal static bool Deliver(GameObject g, string method, object value)
		{
			if (Object.IsNull(g) || !g.activeInHierarchy) return false;
			bool received = false;
			foreach (var c in g.components.ToArray())
			{
				if (c.destroyed || !(c is MonoBehaviour)) continue;
				var m = FindMethod(c.GetType(), method, value == null ? 0 : 1);
				if (m == null) continue;
				received = true;
				InvokeMethod(c, m, value, true);
			}
			return received;
		}

		// ---- lifecycle ----
		internal static void ComponentAdded(Component c)
		{
			var mb = c as MonoBehaviour;
			if (mb != null && c.gameObject.activeInHierarchy) Activate(mb);
		}

		static void Activate(MonoBehaviour mb)
		{
			if (mb.destroyed || !mb.gameObject.activeInHierarchy) return;
			if (!mb.awoken)
			{
				mb.awoken = true;
				Call(mb, "Awake");
			}
			if (mb.destroyed || !mb.enabled || !mb.gameObject.activeInHierarchy) return;
			if (!mb.onEnabled)
			{
				mb.onEnabled = true;
				Call(mb, "OnEnable");
			}
			if (!mb.started && !mb.startQueued)
			{
				mb.startQueued = true;
				startQueue.Add(mb);
			}
		}

		static void Deactivate(MonoBehaviour mb, bool stopCoroutines)
		{
			if (mb.onEnabled)
			{
				mb.onEnabled = false;
				Call(mb, "OnDisable");
			}
			if (stopCoroutines) StopCoroutines(mb, c => true);
		}

		internal static void RefreshEnabled(Behaviour b)
		{
			var mb = b as MonoBehaviour;
			if (mb == null || mb.gameObject == null || mb.destroyed) return;
			if (!mb.gameObject.activeInHierarchy) return;
			if (mb.enabled) Activate(mb);
			else Deactivate(mb, false);
		}

		internal static void RefreshActive(GameObject root)
		{
			if (Object.IsNull(root)) return;
			var list = new List<GameObject>();
			Collect(root.transform, list);
			foreach (var g in list)
			{
				bool now = g.activeInHierarchy;
				if (now == g.lastActiveInHierarchy) continue;
				g.lastActiveInHierarchy = now;
				foreach (var c in g.components.ToArray())
				{
					var mb = c as MonoBehaviour;
					if (mb == null || mb.destroyed) continue;
					if (now) Activate(mb);
					else Deactivate(mb, true);
				}
			}
		}

		static void Collect(Transform t, List<GameObject> list)
		{
			list.Add(t.gameObject);
			foreach (var c in t.children.ToArray()) Collect(c, list);
		}

		// ---- destroy ----
		internal static void ScheduleDestroy(Object obj, float t)
		{
			if (t > 0f) { timedDestroys.Add(new KeyValuePair<Object, float>(obj, Time.time + t)); return; }
			if (obj.destroyPending) return;
			obj.destroyPending = true;
			destroyQueue.Add(obj);
		}

		internal static void DestroyNow(Object obj)
		{
			if (Object.IsNull(obj)) return;
			var g = obj as GameObject;
			if (g != null)
			{
				var list = new List<GameObject>();
				Collect(g.transform, list);
				foreach (var o in list)
					foreach (var mb in o.components.OfType<MonoBehaviour>().ToArray())
						if (!mb.destroyed) Deactivate(mb, true);
				foreach (var o in list)
					foreach (var mb in o.components.OfType<MonoBehaviour>().ToArray())
						if (!mb.destroyed && mb.awoken) Call(mb, "OnDestroy");
				var p = g.transform.parentTransform;
				if (p != null) p.children.Remove(g.transform);
				g.transform.parentTransform = null;
				foreach (var o in list)
				{
					foreach (var c in o.components) ForgetBehaviour(c);
					foreach (var c in o.components) c.destroyed = true;
					o.destroyed = true;
					o.lastActiveInHierarchy = false;
					lock (objects) objects.Remove(o);
				}
				return;
			}
			var comp = obj as Component;
			if (comp != null)
			{
				if (comp is Transform) { Debug.LogError("Can't destroy Transform component of '" + comp.name + "'."); return; }
				var mb = comp as MonoBehaviour;
				if (mb != null)
				{
					Deactivate(mb, true);
					if (mb.awoken) Call(mb, "OnDestroy");
				}
				ForgetBehaviour(comp);
				if (comp.gameObject != null) comp.gameObject.components.Remove(comp);
				comp.destroyed = true;
				return;
			}
			if (obj is ScriptableObject) Call(obj, "OnDestroy");
			obj.destroyed = true;
		}

		static void ForgetBehaviour(Component c)
		{
			var mb = c as MonoBehaviour;
			if (mb == null) return;
			foreach (var co in coroutines) if (co.owner == mb) co.done = true;
			invokes.RemoveAll(i => i.target == mb);
			startQueue.Remove(mb);
		}

		static void RunDestroys()
		{
			foreach (var kv in timedDestroys.Where(kv => Time.time >= kv.Value).ToList())
			{
				timedDestroys.Remove(kv);
				if (!Object.IsNull(kv.Key)) destroyQueue.Add(kv.Key);
			}
			while (destroyQueue.Count > 0)
			{
				var batch = destroyQueue.ToList();
				destroyQueue.Clear();
				foreach (var o in batch)
				{
					o.destroyPending = false;
					DestroyNow(o);
				}
			}
		}

		// ---- instantiate ----
		internal static Object Instantiate(Object original, Transform parent, bool worldStays, Vector3? position, Quaternion? rotation)
		{
			if (Object.IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
			var srcGo = original as GameObject ?? (original is Component ? ((Component)original).gameObject : null);
			if (srcGo == null)
			{
				var copy = (Object)original.CloneMembers();
				copy.instanceId = Object.NewId();
				copy.destroyPending = false;
				copy.name = original.name + "(Clone)";
				return copy;
			}
			var map = new Dictionary<Object, Object>();
			var srcList = new List<GameObject>();
			Collect(srcGo.transform, srcList);
			var pairs = new List<KeyValuePair<Component, Component>>();
			foreach (var s in srcList)
			{
				var d = new GameObject(s.name, false);
				d.activeFlag = s.activeFlag;
				d.tag = s.tag;
				d.layer = s.layer;
				d.isStatic = s.isStatic;
				d.transform.localPosition = s.transform.localPosition;
				d.transform.localRotation = s.transform.localRotation;
				d.transform.localScale = s.transform.localScale;
				map[s] = d;
				map[s.transform] = d.transform;
				if (s != srcGo)
				{
					var dp = (Transform)map[s.transform.parentTransform];
					d.transform.parentTransform = dp;
					dp.children.Add(d.transform);
				}
				foreach (var c in s.components)
				{
					if (c is Transform || c.destroyed) continue;
					var dc = (Component)Activator.CreateInstance(c.GetType(), true);
					dc.attachedTo = d;
					d.components.Add(dc);
					map[c] = dc;
					pairs.Add(new KeyValuePair<Component, Component>(c, dc));
				}
			}
			var root = (GameObject)map[srcGo];
			root.name = srcGo.name + "(Clone)";
			if (parent != null)
			{
				root.transform.parentTransform = parent;
				parent.children.Add(root.transform);
			}
			if (position.HasValue)
			{
				root.transform.position = position.Value;
				root.transform.rotation = rotation.Value;
			}
			else if (parent != null && worldStays)
			{
				root.transform.position = srcGo.transform.position;
				root.transform.rotation = srcGo.transform.rotation;
			}
			foreach (var kv in pairs) Cloner.CopyFields(kv.Key, kv.Value, map);
			var dstList = srcList.Select(s => (GameObject)map[s]).ToList();
			foreach (var d in dstList) d.lastActiveInHierarchy = d.activeInHierarchy;
			foreach (var d in dstList)
			{
				if (!d.activeInHierarchy) continue;
				foreach (var c in d.components.ToArray())
					if (c is MonoBehaviour && !c.destroyed) Activate((MonoBehaviour)c);
			}
			return original is Component ? map[original] : root;
		}

		// ---- coroutines ----
		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			if (routine == null) { Debug.LogError("StartCoroutine: routine is null"); return null; }
			if (owner.destroyed || owner.gameObject == null || !owner.gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				return null;
			}
			var c = new Coroutine { owner = owner, routine = routine, methodName = methodName };
			coroutines.Add(c);
			Advance(c);
			return c;
		}

		internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> match)
		{
			foreach (var c in coroutines.ToArray())
				if (c.owner == owner && !c.done && match(c)) c.done = true;
		}

		static readonly Dictionary<Coroutine, int> advancedFrame = new Dictionary<Coroutine, int>();

		static void Advance(Coroutine c)
		{
			while (true)
			{
				advancedFrame[c] = Time.frameCount;
				try
				{
					if (!c.routine.MoveNext()) { Finish(c); return; }
				}
				catch (Exception e)
				{
					Debug.LogException(e);
					Finish(c);
					return;
				}
				if (c.done) return;
				object y = c.routine.Current;
				c.waitingOn = y;
				var wfs = y as WaitForSeconds;
				if (wfs != null) c.resumeTime = Time.time + wfs.seconds;
				var nested = y as IEnumerator;
				if (nested != null)
				{
					var n = new Coroutine { owner = c.owner, routine = nested };
					coroutines.Add(n);
					Advance(n);
					c.waitingOn = n;
				}
				var co = c.waitingOn as Coroutine;
				if (co != null && co.done) continue;
				return;
			}
		}

		static void Finish(Coroutine c)
		{
			c.done = true;
			advancedFrame.Remove(c);
			// A coroutine waiting on this one goes on at once, as in the engine.
			foreach (var w in coroutines.ToArray())
				if (!w.done && w.waitingOn == c && !Object.IsNull(w.owner) && w.owner.gameObject.activeInHierarchy) Advance(w);
		}

		static bool Ready(Coroutine c)
		{
			var y = c.waitingOn;
			if (y == null) return true;
			if (y is WaitForSeconds) return Time.time >= c.resumeTime;
			if (y is WaitForEndOfFrame || y is WaitForFixedUpdate) return false;
			var co = y as Coroutine;
			if (co != null) return co.done;
			var ao = y as AsyncOperation;
			if (ao != null) return ao.isDone;
			var www = y as WWW;
			if (www != null) return www.isDone;
			return true;
		}

		static void RunCoroutines(Func<Coroutine, bool> ready, bool sameFrameAllowed)
		{
			foreach (var c in coroutines.ToArray())
			{
				if (c.done) continue;
				if (Object.IsNull(c.owner) || c.owner.gameObject == null || !c.owner.gameObject.activeInHierarchy) { Finish(c); continue; }
				int f;
				if (!sameFrameAllowed && advancedFrame.TryGetValue(c, out f) && f == Time.frameCount) continue;
				if (!ready(c)) continue;
				Advance(c);
			}
			coroutines.RemoveAll(c => c.done);
			foreach (var k in advancedFrame.Keys.Where(k => k.done).ToList()) advancedFrame.Remove(k);
		}

		internal static bool AnyWaitingOn(Func<object, bool> pred)
		{
			return coroutines.Any(c => !c.done && pred(c.waitingOn));
		}

		// ---- invoke ----
		internal static void AddInvoke(MonoBehaviour mb, string method, float time, float repeat)
		{
			invokes.Add(new InvokeEntry { target = mb, method = method, time = Time.time + time, repeat = repeat });
		}
		internal static void CancelInvoke(MonoBehaviour mb, string method)
		{
			invokes.RemoveAll(i => i.target == mb && (method == null || i.method == method));
		}
		internal static bool IsInvoking(MonoBehaviour mb, string method)
		{
			return invokes.Any(i => i.target == mb && (method == null || i.method == method));
		}
		static void RunInvokes()
		{
			foreach (var i in invokes.ToArray())
			{
				if (!invokes.Contains(i)) continue;
				if (Object.IsNull(i.target)) { invokes.Remove(i); continue; }
				if (Time.time < i.time || !i.target.gameObject.activeInHierarchy) continue;
				if (i.repeat > 0f) i.time += i.repeat;
				else if (i.repeat == 0f) i.time = Time.time + Time.deltaTime;
				else invokes.Remove(i);
				Call(i.target, i.method);
			}
		}

		// ---- scenes ----
		internal static AsyncOperation QueueLoad(string name, int index, bool additive)
		{
			var op = new AsyncOperation();
			pendingLoads.Add(new SceneLoad { name = name, index = index, additive = additive, op = op });
			return op;
		}
		static void RunLoads()
		{
			if (pendingLoads.Count == 0) return;
			var loads = pendingLoads.ToList();
			pendingLoads.Clear();
			foreach (var l in loads)
			{
				// The load itself creates nothing here: a single load destroys every root object
				// not marked dontDestroyOnLoad, and then only the name and index are recorded and
				// EngineHost.RaiseSceneLoading is told; in Unity the load brings in the scene's
				// own objects.
				if (!l.additive)
					foreach (var g in SceneObjects())
						if (g.transform.parentTransform == null && !g.dontDestroyOnLoad) DestroyNow(g);
				// The last level loaded, additive or not, as Application.loadedLevelName reports it.
				activeSceneName = l.name;
				activeSceneIndex = l.index;
				EngineHost.RaiseSceneLoading(l.name);
				Debug.Log("Scene loaded: " + l.name);
				// The operation goes from not done straight to done in the first Step after the
				// request; in Unity an async load's progress climbs while the scene loads.
				l.op.Complete();
			}
		}

		// ---- frame ----
		static IEnumerable<MonoBehaviour> LiveBehaviours()
		{
			foreach (var g in SceneObjects())
			{
				if (!g.activeInHierarchy) continue;
				foreach (var c in g.components.ToArray())
				{
					var mb = c as MonoBehaviour;
					if (mb != null && !mb.destroyed && mb.started && mb.enabled) yield return mb;
				}
			}
		}

		static void CallAll(string method)
		{
			foreach (var mb in LiveBehaviours().ToList())
			{
				if (mb.destroyed || !mb.isActiveAndEnabled) continue;
				var m = FindMethod(mb.GetType(), method);
				if (m != null && m.GetParameters().Length == 0) InvokeMethod(mb, m, null, false);
			}
		}

		static void RunStarts()
		{
			for (int pass = 0; pass < 100 && startQueue.Count > 0; pass++)
			{
				var batch = startQueue.ToList();
				startQueue.Clear();
				foreach (var mb in batch)
				{
					mb.startQueued = false;
					if (mb.destroyed || mb.started || !mb.isActiveAndEnabled) continue;
					mb.started = true;
					var r = Call(mb, "Start") as IEnumerator;
					if (r != null) StartCoroutine(mb, r, "Start");
				}
			}
		}

		internal static void Step()
		{
			Time.Advance();
			WWW.WaitForInFlight(Time.unscaledDeltaTime);
			RunLoads();
			RunStarts();
			// FixedUpdate runs exactly once per Step here, with no physics step around it; Unity
			// runs it zero or more times a frame on a fixed timestep, each time followed by a
			// physics step.
			CallAll("FixedUpdate");
			RunCoroutines(c => c.waitingOn is WaitForFixedUpdate, true);
			CallAll("Update");
			RunInvokes();
			RunCoroutines(Ready, false);
			CallAll("LateUpdate");
			// OnGUI is called once per Step here; Unity calls it once per GUI event, such as
			// layout and repaint, so often several times a frame.
			CallAll("OnGUI");
			GUI.pendingClick = null;
			RunCoroutines(c => c.waitingOn is WaitForEndOfFrame, true);
			RunDestroys();
		}

		internal static void Reset()
		{
			foreach (var g in SceneObjects().Where(g => g.transform.parentTransform == null).ToList())
			{
				try { DestroyNow(g); } catch (Exception e) { Debug.LogException(e); }
			}
			List<GameObject> all;
			lock (objects) { all = objects.ToList(); objects.Clear(); }
			foreach (var g in all)
			{
				foreach (var c in g.components) c.destroyed = true;
				g.destroyed = true;
			}
			startQueue.Clear();
			coroutines.Clear();
			advancedFrame.Clear();
			invokes.Clear();
			destroyQueue.Clear();
			timedDestroys.Clear();
			pendingLoads.Clear();
			AssetBundle.Clear();
			Resources.Clear();
			activeSceneName = "";
			activeSceneIndex = 0;
			GUI.pendingClick = null;
			EngineHost.DevelopmentBuild = false;
			Time.ResetClock();
		}
	}
}
