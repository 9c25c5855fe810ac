// Stand-in only: Unity's player loop, which the start (stubs/Player) and the tests drive. Its whole surface:
//   EngineLoop.Frame()                                 one frame of 1/30 s: pending input, physics, OnMouseDown/Drag/Up,
//                                                      Start, Update, coroutines, LateUpdate, OnGUI, destroys, pending level load
//   EngineLoop.Run(int frames)
//   EngineLoop.RunUntil(Func<bool> condition, int maxFrames)   true as soon as the condition holds (checked before each frame)
//   EngineLoop.RegisterScene(string name, Action setUp)        what Application.LoadLevel(name) builds, after it destroyed the
//                                                              roots not kept by DontDestroyOnLoad (Awake and OnEnable follow set-up)
//   EngineLoop.CreatePlaceholder(string name)          a scene root that stands in for missing scene data (see GameObject)
//   EngineLoop.SendApplicationFocus(bool focus)        OnApplicationFocus(focus) and OnApplicationPause(!focus) to the scripts,
//                                                      in Unity's order
//   EngineLoop.Reset()                                 destroys everything, forgets scenes and loaded resources, time 0 (tests)
//   EngineLoop.quitRequested                           set by Application.Quit
// and Input.feedMouse / Input.feedKey (see Input). A WWW started in a frame is waited for at the start of the next one,
// so runs are repeatable.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static class EngineLoop
	{
		internal static readonly List<GameObject> roots = new List<GameObject>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal static readonly List<Camera> cameras = new List<Camera>();
		internal static readonly List<Collider2D> colliders = new List<Collider2D>();
		internal static readonly List<Rigidbody2D> bodies = new List<Rigidbody2D>();
		static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		static readonly List<KeyValuePair<Object, double>> destroys = new List<KeyValuePair<Object, double>>();
		static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		static readonly List<Component> deferred = new List<Component>();
		static readonly Dictionary<string, MethodInfo[]> methodCache = new Dictionary<string, MethodInfo[]>();
		static int loading;
		static string pendingLevel;
		static AsyncOperation pendingLoad;
		static GameObject mouseTarget;

		internal static int frameCount;

		public static bool quitRequested { get; internal set; }

		// Frames -------------------------------------------------------------------------------------------

		public static void Frame()
		{
			frameCount++;
			WWW.waitPending();
			Input.nextFrame();
			Physics2D.step();
			mouseMessages();
			startPass();
			each("Update");
			// as in Unity, a coroutine resumes after those that yielded before it
			foreach (Coroutine c in coroutines.ToArray())
				if (c.ready())
				{
					c.step();
					coroutines.Remove(c);
					coroutines.Add(c);
				}
			coroutines.RemoveAll(c => c.done);
			each("LateUpdate");
			GUI.shown.Clear();
			each("OnGUI");
			destroyPass();
			loadPass();
			behaviours.RemoveAll(b => b.destroyed);
		}

		public static void Run(int frames)
		{
			for (int i = 0; i < frames; i++)
				Frame();
		}

		public static bool RunUntil(Func<bool> condition, int maxFrames)
		{
			for (int i = 0; i < maxFrames; i++)
			{
				if (condition())
					return true;
				Frame();
			}
			return condition();
		}

		// a script made during this pass starts in the next frame
		static void startPass()
		{
			foreach (MonoBehaviour b in behaviours.ToArray())
				if (!b.startDone && b.enabledState && !b.destroyed)
				{
					b.startDone = true;
					call(b, "Start");
				}
		}

		static void each(string method)
		{
			foreach (MonoBehaviour b in behaviours.ToArray())
				if (b.startDone && b.enabledState && !b.destroyed)
					call(b, method);
		}

		// Unity's OnMouseDown/Drag/Up: to the nearest collider under the pointer at the press
		static void mouseMessages()
		{
			if (Input.GetMouseButtonDown(0))
			{
				mouseTarget = null;
				GameObject.fitOnScreen();
				Camera cam = Camera.main;
				if (cam != null)
				{
					RaycastHit2D[] hits = Physics2D.GetRayIntersectionAll(cam.ScreenPointToRay(Input.mousePosition), cam.farClipPlane);
					if (hits.Length > 0)
						mouseTarget = hits[0].collider.gameObject;
				}
				if (mouseTarget != null)
					sendMessage(mouseTarget, "OnMouseDown", false, null, SendMessageOptions.DontRequireReceiver);
			}
			else if (Input.GetMouseButton(0) && mouseTarget != null)
				sendMessage(mouseTarget, "OnMouseDrag", false, null, SendMessageOptions.DontRequireReceiver);
			if (Input.GetMouseButtonUp(0) && mouseTarget != null)
			{
				sendMessage(mouseTarget, "OnMouseUp", false, null, SendMessageOptions.DontRequireReceiver);
				mouseTarget = null;
			}
		}

		// Scenes -------------------------------------------------------------------------------------------

		public static void RegisterScene(string name, Action setUp)
		{
			scenes[name] = setUp;
		}

		// Application.LoadLevel(Async): done at the end of the frame
		internal static bool requestLevel(string name, AsyncOperation op)
		{
			if (!scenes.ContainsKey(name))
			{
				Debug.LogError("Level '" + name + "' (-1) couldn't be loaded because it has not been added to the build settings.");
				return false;
			}
			pendingLevel = name;
			pendingLoad = op;
			return true;
		}

		static void loadPass()
		{
			if (pendingLevel == null)
				return;
			AsyncOperation op = pendingLoad;
			if (op != null && !op.allowSceneActivation)
			{
				op.progress = 0.9f;
				return;
			}
			string name = pendingLevel;
			pendingLevel = null;
			pendingLoad = null;
			foreach (GameObject root in roots.ToArray())
				if (!root.keep)
					destroyNow(root);
			Application.loadedLevelName = name;
			build(scenes[name]);
			if (op != null)
			{
				op.progress = 1f;
				op.isDone = true;
			}
		}

		// runs a set-up as Unity loads a scene: Awake and OnEnable once every object is there
		static void build(Action setUp)
		{
			beginLoading();
			try
			{
				setUp();
			}
			catch (Exception e)
			{
				Debug.logException(e);
			}
			finally
			{
				endLoading();
			}
		}

		// the start's stand-in for prefab data that a blank can't hold: called with each script that a placeholder receives,
		// once its fields are filled
		public static Action<Component> placeholderData;

		// the start's rules for placeholders' missing art: where a blank part stands (null: beside its siblings), and whether
		// a box is a panel's picture that spans the parts in front of it; and whether a box takes the taps that reach it
		// (ScreenView lists a point where no box in front of a part takes them)
		public static Func<Transform, int, Vector3?> placeholderSlot;
		public static Func<Collider2D, bool> spansParts;
		public static Func<Collider2D, bool> takesTaps;
		// the list whose first entry holds a part (GameObject.fitOnScreen lifts the list to show it), or null
		public static Func<Transform, Transform> listOfFirstEntry;

		public static GameObject CreatePlaceholder(string name)
		{
			GameObject g = new GameObject(name);
			g.placeholder = true;
			return g;
		}

		// the app sent away: OnApplicationFocus(false), then OnApplicationPause(true), each to every active script; back:
		// OnApplicationPause(false), then OnApplicationFocus(true)
		public static void SendApplicationFocus(bool focus)
		{
			broadcast(focus ? "OnApplicationPause" : "OnApplicationFocus", false);
			broadcast(focus ? "OnApplicationFocus" : "OnApplicationPause", true);
		}

		static void broadcast(string method, bool arg)
		{
			foreach (MonoBehaviour b in behaviours.ToArray())
				if (b.enabledState && !b.destroyed)
				{
					object r;
					invoke(b, method, true, arg, out r);
				}
		}

		public static void Reset()
		{
			pendingLevel = null;
			pendingLoad = null;
			foreach (GameObject root in roots.ToArray())
				destroyNow(root);
			roots.Clear();
			behaviours.Clear();
			coroutines.Clear();
			cameras.Clear();
			colliders.Clear();
			bodies.Clear();
			destroys.Clear();
			scenes.Clear();
			deferred.Clear();
			loading = 0;
			mouseTarget = null;
			frameCount = 0;
			quitRequested = false;
			Application.loadedLevelName = "";
			Resources.clear();
			Input.clear();
			Physics2D.clear();
			Random.seed = 0;
			WWW.waitPending();
		}

		// The object model ---------------------------------------------------------------------------------

		internal static void addRoot(GameObject g)
		{
			if (!roots.Contains(g))
				roots.Add(g);
		}

		internal static void removeRoot(GameObject g)
		{
			roots.Remove(g);
		}

		internal static void register(Component c)
		{
			if (c is MonoBehaviour)
				behaviours.Add((MonoBehaviour)c);
			else if (c is Camera)
				cameras.Add((Camera)c);
			else if (c is Collider2D)
				colliders.Add((Collider2D)c);
			else if (c is Rigidbody2D)
				bodies.Add((Rigidbody2D)c);
		}

		// while objects are being built (a scene set-up, Instantiate, AddComponent), Awake and OnEnable wait
		internal static void beginLoading()
		{
			loading++;
		}

		internal static void endLoading()
		{
			if (--loading > 0)
				return;
			while (deferred.Count > 0)
			{
				Component[] list = deferred.ToArray();
				deferred.Clear();
				foreach (Component c in list)
					refresh(c);
			}
		}

		// brings a component's Awake/OnEnable/OnDisable state in line with its object's activity
		internal static void refresh(Component c)
		{
			if (c.destroyed)
				return;
			bool active = c.m_gameObject.activeInHierarchy;
			if (active && loading > 0)
			{
				if (!deferred.Contains(c))
					deferred.Add(c);
				return;
			}
			MonoBehaviour mb = c as MonoBehaviour;
			if (active && !c.awoken)
			{
				c.awoken = true;
				if (mb != null)
					call(mb, "Awake");
				if (c.destroyed || !c.m_gameObject.activeInHierarchy)
					return;
			}
			Behaviour b = c as Behaviour;
			bool want = active && (b == null || b.m_enabled);
			if (want && !c.enabledState)
			{
				c.enabledState = true;
				if (mb != null)
					call(mb, "OnEnable");
			}
			else if (!want && c.enabledState)
			{
				c.enabledState = false;
				if (mb != null)
					call(mb, "OnDisable");
			}
		}

		internal static void refreshTree(GameObject g)
		{
			bool active = g.activeInHierarchy;
			foreach (Component c in g.components.ToArray())
			{
				refresh(c);
				// a deactivated object's coroutines end (a disabled script's go on)
				if (!active && c is MonoBehaviour)
					((MonoBehaviour)c).StopAllCoroutines();
			}
			foreach (Transform child in g.transform.children.ToArray())
				refreshTree(child.gameObject);
		}

		internal static void destroyLater(Object obj, float t)
		{
			if (!Object.alive(obj))
				return;
			destroys.Add(new KeyValuePair<Object, double>(obj, Time.now + t));
		}

		static void destroyPass()
		{
			for (int i = 0; i < destroys.Count; i++)
				if (destroys[i].Value <= Time.now + 1e-9)
				{
					Object o = destroys[i].Key;
					destroys.RemoveAt(i--);
					destroyNow(o);
				}
		}

		static void destroyNow(Object o)
		{
			if (o.destroyed)
				return;
			GameObject g = o as GameObject;
			if ((object)g != null)
			{
				destroyTree(g);
				Transform t = g.transform;
				if (t.m_parent != null)
					t.m_parent.children.Remove(t);
				else
					roots.Remove(g);
				return;
			}
			Component c = o as Component;
			if (c is Transform)
				Debug.LogError("Can't destroy Transform component of '" + c.name + "'. If you want to destroy the game object, please call 'Destroy' on the game object instead.");
			else if ((object)c != null)
			{
				destroyComponent(c);
				c.m_gameObject.components.Remove(c);
			}
			else
				o.destroyed = true;
		}

		static void destroyTree(GameObject g)
		{
			foreach (Transform child in g.transform.children.ToArray())
				destroyTree(child.gameObject);
			foreach (Component c in g.components.ToArray())
				destroyComponent(c);
			g.destroyed = true;
		}

		static void destroyComponent(Component c)
		{
			MonoBehaviour mb = c as MonoBehaviour;
			if (c.enabledState)
			{
				c.enabledState = false;
				if (mb != null)
					call(mb, "OnDisable");
			}
			if (mb != null)
			{
				mb.StopAllCoroutines();
				if (c.awoken)
					call(mb, "OnDestroy");
				mb.StopAllCoroutines();
			}
			c.destroyed = true;
		}

		// Messages -----------------------------------------------------------------------------------------

		// SendMessage: every script of an active object that has the method (any visibility, 0 or 1 argument)
		internal static bool sendMessage(GameObject g, string method, bool hasArg, object arg, SendMessageOptions options)
		{
			bool received = false;
			if (g.activeInHierarchy)
				foreach (Component c in g.components.ToArray())
				{
					MonoBehaviour mb = c as MonoBehaviour;
					object r;
					if (mb != null && !mb.destroyed && invoke(mb, method, hasArg, arg, out r))
					{
						received = true;
						if (r is IEnumerator)
							mb.startCoroutine((IEnumerator)r, null);
					}
				}
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + method + " has no receiver!");
			return received;
		}

		// a lifecycle message; an IEnumerator Start and the like run as a coroutine
		static void call(MonoBehaviour b, string method)
		{
			object r;
			if (invoke(b, method, false, null, out r) && r is IEnumerator)
				b.startCoroutine((IEnumerator)r, null);
		}

		// calls a script's method by name; an exception is logged and the loop goes on, as in Unity
		internal static bool invoke(MonoBehaviour b, string method, bool hasArg, object arg, out object result)
		{
			result = null;
			MethodInfo m = null;
			foreach (MethodInfo x in methods(b.GetType(), method))
			{
				ParameterInfo[] ps = x.GetParameters();
				if (ps.Length == 1 && hasArg && (arg == null ? !ps[0].ParameterType.IsValueType : ps[0].ParameterType.IsInstanceOfType(arg)))
				{
					m = x;
					break;
				}
				if (ps.Length == 0 && m == null)
					m = x;
			}
			if (m == null)
				return false;
			try
			{
				result = m.Invoke(b, m.GetParameters().Length == 1 ? new object[] { arg } : null);
			}
			catch (TargetInvocationException e)
			{
				Debug.logException(e.InnerException ?? e);
			}
			return true;
		}

		// the methods of that name from the script class up to MonoBehaviour, the most derived first
		static MethodInfo[] methods(Type type, string name)
		{
			string key = type.AssemblyQualifiedName + ":" + name;
			MethodInfo[] found;
			if (methodCache.TryGetValue(key, out found))
				return found;
			List<MethodInfo> list = new List<MethodInfo>();
			for (Type t = type; !Object.isEngineBase(t); t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
					if (m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length <= 1)
						list.Add(m);
			found = list.ToArray();
			methodCache[key] = found;
			return found;
		}
	}
}
