// Stand-in for the Unity engine (UnityEngine). EngineLoop is NOT Unity's: it is the stand-in's frame runner, which the
// host and the tests call to do what the Unity player does (frames, messages, coroutines, Invoke, Destroy, level loads).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static class EngineLoop
	{
		public static List<Exception> Exceptions = new List<Exception>();
		// names of the levels the game asked to load (Application.LoadLevel*), in order
		public static List<string> LoadedLevels = new List<string>();
		// URLs passed to Application.OpenURL
		public static List<string> OpenedUrls = new List<string>();
		public static bool QuitRequested;
		// assets Resources.Load hands out by path; a test or the host may put prefabs here (else a blank placeholder)
		public static Dictionary<string, Object> ResourceAssets = new Dictionary<string, Object>();
		// called with the level name when a level loads (after the old objects are dropped, before OnLevelWasLoaded):
		// the host or a test creates that scene's objects here
		public static Action<string> BuildLevel;
		// maps a URL the game asks WWW for to the one fetched (e.g. a fixed server address to the loopback stand-in)
		public static Func<string, string> MapUrl;

		class Invocation
		{
			public MonoBehaviour owner;
			public string name;
			public float time;
			public float rate;
		}

		class PendingDestroy
		{
			public Object obj;
			public float time;
		}

		class PendingLoad
		{
			public string name;
			public int index;
			public bool additive;
			public AsyncOperation op;
		}

		static List<GameObject> objects = new List<GameObject>();
		static List<Coroutine> coroutines = new List<Coroutine>();
		static List<Invocation> invokes = new List<Invocation>();
		static List<PendingDestroy> destroys = new List<PendingDestroy>();
		static List<PendingLoad> loads = new List<PendingLoad>();
		/// <summary>
		/// Level numbers are handed out in the order names are first requested, not taken from the
		/// build settings as Unity's loadedLevel is: loading "Menu", then "Game", then "Menu" again
		/// gives 0, 1, 0.
		/// </summary>
		static Dictionary<string, int> levelIndices = new Dictionary<string, int>();
		static Dictionary<Type, Dictionary<string, MethodInfo>> methods = new Dictionary<Type, Dictionary<string, MethodInfo>>();

		/// <summary>
		/// Unlike quitting the Unity player, no OnApplicationQuit is sent: root objects are
		/// destroyed (their children get OnDisable and OnDestroy through them), then every listed
		/// object is only flagged destroyed.
		/// </summary>
		public static void Reset()
		{
			// Like quitting the player: every object gets OnDisable and OnDestroy.
			foreach (GameObject go in objects.ToArray())
			{
				if (!go.destroyed && go.trans.parent == null)
				{
					DestroyNow(go);
				}
			}
			foreach (GameObject go in objects)
			{
				go.destroyed = true;
				foreach (Component c in go.components)
				{
					c.destroyed = true;
				}
			}
			objects.Clear();
			coroutines.Clear();
			invokes.Clear();
			destroys.Clear();
			loads.Clear();
			levelIndices.Clear();
			Exceptions.Clear();
			LoadedLevels.Clear();
			OpenedUrls.Clear();
			ResourceAssets.Clear();
			Resources.cache.Clear();
			QuitRequested = false;
			BuildLevel = null;
			MapUrl = null;
			Time.Reset();
			Input.Reset();
			GUI.Reset();
			Application.loadedLevelName = "";
			Application.loadedLevel = 0;
		}

		public static void Frame()
		{
			WWW.AwaitRequests();
			Time.BeginFrame();
			RunStarts();
			while (Time.NextFixedStep())
			{
				ForEachBehaviour("FixedUpdate");
				ResumeWaiting(typeof(WaitForFixedUpdate));
			}
			RunStarts();
			ForEachBehaviour("Update");
			RunInvokes();
			RunCoroutines();
			ForEachBehaviour("LateUpdate");
			ForEachBehaviour("OnGUI");
			ResumeWaiting(typeof(WaitForEndOfFrame));
			RunDestroys();
			RunLoads();
			Input.EndFrame();
		}

		public static void Frames(int n)
		{
			for (int i = 0; i < n; i++)
			{
				Frame();
			}
		}

		public static bool RunUntil(Func<bool> done, int maxFrames)
		{
			for (int i = 0; i < maxFrames && !done(); i++)
			{
				Frame();
			}
			return done();
		}

		public static T AddSceneComponent<T>(GameObject go) where T : Component
		{
			return (T)AddSceneComponent(go, typeof(T));
		}

		public static Component AddSceneComponent(GameObject go, Type type)
		{
			Component c = go.CreateComponent(type);
			for (Type t = type; t != null && t.Namespace != "UnityEngine"; t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (!Serialized(f) || !typeof(Object).IsAssignableFrom(f.FieldType) || f.GetValue(c) != null)
					{
						continue;
					}
					// Unity leaves an unassigned serialized reference null, but here each empty
					// one gets a new blank object named after the field. A GameObject field gets a
					// new GameObject, and a component field gets a new GameObject holding that
					// component; abstract types and plain Object stay null.
					Object blank = Blank(f.FieldType, f.Name);
					if (blank != null)
					{
						f.SetValue(c, blank);
					}
				}
			}
			if (go.activeInHierarchy)
			{
				Activate(c);
			}
			return c;
		}

		static bool Serialized(FieldInfo f)
		{
			if (f.IsStatic || f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false))
			{
				return false;
			}
			return f.IsPublic || f.IsDefined(typeof(SerializeField), false);
		}

		static Object Blank(Type type, string name)
		{
			if (type == typeof(GameObject))
			{
				return new GameObject(name);
			}
			if (type.IsAbstract || type == typeof(Object))
			{
				return null;
			}
			if (typeof(Component).IsAssignableFrom(type))
			{
				return new GameObject(name).AddComponent(type);
			}
			if (typeof(ScriptableObject).IsAssignableFrom(type))
			{
				Object so = ScriptableObject.CreateInstance(type);
				so.name = name;
				return so;
			}
			Object o = (Object)Activator.CreateInstance(type, true);
			o.name = name;
			return o;
		}

		// ---- objects

		internal static void Register(GameObject go)
		{
			objects.Add(go);
		}

		internal static List<GameObject> SceneObjects()
		{
			List<GameObject> list = new List<GameObject>(objects.Count);
			foreach (GameObject go in objects)
			{
				if (!go.destroyed)
				{
					list.Add(go);
				}
			}
			return list;
		}

		static List<MonoBehaviour> Behaviours()
		{
			List<MonoBehaviour> list = new List<MonoBehaviour>();
			foreach (GameObject go in objects.ToArray())
			{
				if (go.destroyed || !go.activeInHierarchy)
				{
					continue;
				}
				foreach (Component c in go.components)
				{
					MonoBehaviour mb = c as MonoBehaviour;
					if (mb != null && !mb.destroyed)
					{
						list.Add(mb);
					}
				}
			}
			return list;
		}

		internal static void Activate(Component c)
		{
			if (!c.awakened)
			{
				c.awakened = true;
				Message(c, "Awake");
			}
			Behaviour b = c as Behaviour;
			if (b != null && b.isEnabled && !b.destroyed && b.owner.activeInHierarchy)
			{
				Message(b, "OnEnable");
			}
		}

		internal static void ApplyActivation(List<GameObject> before, List<GameObject> after)
		{
			HashSet<GameObject> was = new HashSet<GameObject>(before);
			HashSet<GameObject> now = new HashSet<GameObject>(after);
			foreach (GameObject go in before)
			{
				if (!now.Contains(go))
				{
					go.DeactivateComponents();
				}
			}
			foreach (GameObject go in after)
			{
				if (!was.Contains(go))
				{
					go.ActivateComponents();
				}
			}
		}

		static void RunStarts()
		{
			for (int pass = 0; pass < 20; pass++)
			{
				bool any = false;
				foreach (MonoBehaviour mb in Behaviours())
				{
					if (mb.awakened && !mb.started && mb.isEnabled && !mb.destroyed && mb.owner.activeInHierarchy)
					{
						mb.started = true;
						any = true;
						Message(mb, "Start");
					}
				}
				if (!any)
				{
					return;
				}
			}
		}

		static void ForEachBehaviour(string message)
		{
			foreach (MonoBehaviour mb in Behaviours())
			{
				if (mb.started && mb.isEnabled && !mb.destroyed && mb.owner.activeInHierarchy)
				{
					Message(mb, message);
				}
			}
		}

		internal static void ScheduleDestroy(Object obj, float delay)
		{
			PendingDestroy d = new PendingDestroy();
			d.obj = obj;
			d.time = delay > 0f ? Time.time + delay : float.NegativeInfinity;
			destroys.Add(d);
		}

		static void RunDestroys()
		{
			for (int pass = 0; pass < 20; pass++)
			{
				List<PendingDestroy> ready = destroys.FindAll(delegate(PendingDestroy d) { return Time.Reached(d.time); });
				if (ready.Count == 0)
				{
					break;
				}
				destroys.RemoveAll(delegate(PendingDestroy d) { return Time.Reached(d.time); });
				foreach (PendingDestroy d in ready)
				{
					DestroyNow(d.obj);
				}
			}
			objects.RemoveAll(delegate(GameObject go) { return go.destroyed; });
		}

		internal static void DestroyNow(Object obj)
		{
			if (obj == null)
			{
				return;
			}
			GameObject go = obj as GameObject;
			Component comp = obj as Component;
			if (comp is Transform)
			{
				Debug.LogError("Can't destroy Transform component of '" + comp.name + "'. If you want to destroy the game object, please call 'Destroy' on the game object instead.");
				return;
			}
			if (go == null && comp == null)
			{
				obj.destroyed = true;
				return;
			}
			List<Component> dying = new List<Component>();
			if (go != null)
			{
				foreach (Transform t in go.trans.Subtree())
				{
					dying.AddRange(t.owner.components);
				}
			}
			else
			{
				dying.Add(comp);
			}
			foreach (Component c in dying)
			{
				Behaviour b = c as Behaviour;
				if (b != null && b.awakened && b.isEnabled && !b.destroyed && b.owner.activeInHierarchy)
				{
					Message(b, "OnDisable");
				}
			}
			foreach (Component c in dying)
			{
				if (c.awakened && !c.destroyed)
				{
					Message(c, "OnDestroy");
				}
			}
			foreach (Component c in dying)
			{
				c.destroyed = true;
				MonoBehaviour mb = c as MonoBehaviour;
				if ((object)mb != null)
				{
					StopCoroutines(mb, null);
					CancelInvoke(mb, null);
				}
			}
			if (go != null)
			{
				foreach (Transform t in go.trans.Subtree())
				{
					t.owner.destroyed = true;
				}
				if (go.trans.parentTransform != null)
				{
					go.trans.parentTransform.children.Remove(go.trans);
				}
			}
			else
			{
				comp.owner.components.Remove(comp);
			}
		}

		// ---- messages

		static MethodInfo FindMethod(Type type, string name)
		{
			Dictionary<string, MethodInfo> byName;
			if (!methods.TryGetValue(type, out byName))
			{
				byName = new Dictionary<string, MethodInfo>();
				methods[type] = byName;
			}
			MethodInfo found;
			if (byName.TryGetValue(name, out found))
			{
				return found;
			}
			for (Type t = type; found == null && t != null && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject); t = t.BaseType)
			{
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethodDefinition)
					{
						if (found == null || m.GetParameters().Length == 0)
						{
							found = m;
						}
					}
				}
			}
			byName[name] = found;
			return found;
		}

		// calls the named method (private too); returns its result; exceptions are logged and kept in Exceptions
		internal static object Call(object target, string name, object arg, bool hasArg)
		{
			bool found;
			return Call(target, name, arg, hasArg, out found);
		}

		static object Call(object target, string name, object arg, bool hasArg, out bool found)
		{
			MethodInfo m = FindMethod(target.GetType(), name);
			found = m != null;
			if (m == null)
			{
				return null;
			}
			ParameterInfo[] ps = m.GetParameters();
			object[] args = null;
			if (ps.Length == 1)
			{
				Type pt = ps[0].ParameterType;
				args = new object[] { hasArg || arg != null ? arg : (pt.IsValueType ? Activator.CreateInstance(pt) : null) };
			}
			try
			{
				return m.Invoke(target, args);
			}
			catch (TargetInvocationException e)
			{
				Report(e.InnerException != null ? e.InnerException : e);
			}
			catch (ArgumentException e)
			{
				Report(e);
			}
			return null;
		}

		internal static bool Message(object target, string name)
		{
			return Message(target, name, null, false);
		}

		static bool Message(object target, string name, object arg, bool hasArg)
		{
			bool found;
			object result = Call(target, name, arg, hasArg, out found);
			IEnumerator routine = result as IEnumerator;
			MonoBehaviour mb = target as MonoBehaviour;
			if (routine != null && mb != null)
			{
				StartCoroutine(mb, routine, name);
			}
			return found;
		}

		internal static bool SendToObject(GameObject go, string name, object arg)
		{
			bool found = false;
			if (go == null || !go.activeInHierarchy)
			{
				return false;
			}
			foreach (Component c in go.components.ToArray())
			{
				if (c is MonoBehaviour && !c.destroyed)
				{
					found |= Message(c, name, arg, arg != null);
				}
			}
			return found;
		}

		internal static void Report(Exception e)
		{
			Exceptions.Add(e);
			Debug.LogException(e);
		}

		// ---- coroutines

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			if (routine == null)
			{
				Debug.LogError("Coroutine couldn't be started: the routine is null");
				return null;
			}
			if (owner == null || !owner.owner.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + (owner == null ? "" : owner.name) + "' is inactive!");
				return null;
			}
			Coroutine co = new Coroutine();
			co.owner = owner;
			co.routine = routine;
			co.methodName = methodName;
			coroutines.Add(co);
			Step(co);
			return co;
		}

		static void Step(Coroutine co)
		{
			if (co.done)
			{
				return;
			}
			bool more;
			try
			{
				more = co.routine.MoveNext();
			}
			catch (Exception e)
			{
				Report(e);
				more = false;
			}
			if (co.done)
			{
				return;
			}
			if (!more)
			{
				Finish(co);
				return;
			}
			object y = co.routine.Current;
			co.yieldFrame = Time.frameCount;
			co.waitingOn = y;
			if (y is WaitForSeconds)
			{
				co.resumeTime = Time.time + ((WaitForSeconds)y).seconds;
			}
			else if (y is IEnumerator)
			{
				co.waitingOn = StartCoroutine(co.owner, (IEnumerator)y, null);
			}
		}

		static void Finish(Coroutine co)
		{
			co.done = true;
			coroutines.Remove(co);
			foreach (Coroutine waiter in coroutines.ToArray())
			{
				if (waiter.waitingOn == co && !waiter.done)
				{
					Step(waiter);
				}
			}
		}

		static bool Ready(Coroutine co)
		{
			object w = co.waitingOn;
			bool nextFrame = Time.frameCount > co.yieldFrame;
			if (w is WaitForSeconds)
			{
				return nextFrame && Time.Reached(co.resumeTime);
			}
			if (w is WaitForEndOfFrame || w is WaitForFixedUpdate)
			{
				return false;
			}
			if (w is Coroutine)
			{
				return nextFrame && ((Coroutine)w).done;
			}
			if (w is WWW)
			{
				return nextFrame && ((WWW)w).isDone;
			}
			if (w is AsyncOperation)
			{
				return nextFrame && ((AsyncOperation)w).isDone;
			}
			return nextFrame;
		}

		static void RunCoroutines()
		{
			foreach (Coroutine co in coroutines.ToArray())
			{
				if (!co.done && Ready(co))
				{
					Step(co);
				}
			}
		}

		static void ResumeWaiting(Type instruction)
		{
			foreach (Coroutine co in coroutines.ToArray())
			{
				if (!co.done && co.waitingOn != null && co.waitingOn.GetType() == instruction)
				{
					Step(co);
				}
			}
		}

		// what: null = all of the owner's, a string = started by that name, an IEnumerator or a Coroutine = that one
		internal static void StopCoroutines(MonoBehaviour owner, object what)
		{
			foreach (Coroutine co in coroutines.ToArray())
			{
				if (co.owner != owner || co.done)
				{
					continue;
				}
				if (what == null || (what is string && (string)what == co.methodName) || what == co.routine || what == co)
				{
					co.done = true;
					coroutines.Remove(co);
				}
			}
		}

		// ---- Invoke

		internal static void AddInvoke(MonoBehaviour owner, string name, float delay, float rate)
		{
			Invocation i = new Invocation();
			i.owner = owner;
			i.name = name;
			i.time = Time.time + delay;
			i.rate = rate;
			invokes.Add(i);
		}

		internal static void CancelInvoke(MonoBehaviour owner, string name)
		{
			invokes.RemoveAll(delegate(Invocation i) { return i.owner == owner && (name == null || i.name == name); });
		}

		internal static bool IsInvoking(MonoBehaviour owner, string name)
		{
			return invokes.Exists(delegate(Invocation i) { return i.owner == owner && (name == null || i.name == name); });
		}

		static void RunInvokes()
		{
			foreach (Invocation i in invokes.ToArray())
			{
				if (!invokes.Contains(i))
				{
					continue;
				}
				if (i.owner.destroyed)
				{
					invokes.Remove(i);
					continue;
				}
				if (!Time.Reached(i.time))
				{
					continue;
				}
				if (i.rate > 0f)
				{
					i.time += i.rate;
				}
				else
				{
					invokes.Remove(i);
				}
				if (!Message(i.owner, i.name))
				{
					Debug.LogError("Trying to Invoke method: " + i.owner.GetType().Name + "." + i.name + " couldn't be called.");
				}
			}
		}

		// ---- levels

		internal static AsyncOperation RequestLoad(string name, bool additive)
		{
			int index;
			if (!levelIndices.TryGetValue(name, out index))
			{
				index = levelIndices.Count;
				levelIndices[name] = index;
			}
			LoadedLevels.Add(name);
			PendingLoad load = new PendingLoad();
			load.name = name;
			load.index = index;
			load.additive = additive;
			load.op = new AsyncOperation();
			loads.Add(load);
			return load.op;
		}

		static void RunLoads()
		{
			List<PendingLoad> now = new List<PendingLoad>(loads);
			loads.Clear();
			foreach (PendingLoad load in now)
			{
				if (!load.additive)
				{
					foreach (GameObject go in SceneObjects())
					{
						if (go.trans.parentTransform == null && !go.keepOnLoad)
						{
							DestroyNow(go);
						}
					}
					objects.RemoveAll(delegate(GameObject go) { return go.destroyed; });
					Application.loadedLevelName = load.name;
					Application.loadedLevel = load.index;
				}
				if (BuildLevel != null)
				{
					try
					{
						BuildLevel(load.name);
					}
					catch (Exception e)
					{
						Report(e);
					}
				}
				load.op.finished = true;
				if (!load.additive)
				{
					foreach (MonoBehaviour mb in Behaviours())
					{
						Message(mb, "OnLevelWasLoaded", load.index, true);
					}
				}
			}
		}
	}
}
