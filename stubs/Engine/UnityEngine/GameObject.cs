// Stands in for UnityEngine.GameObject: a named, activatable holder of components in the Transform hierarchy.
// A placeholder (a blank scene root made by EngineLoop.CreatePlaceholder, a Resources prefab and its copies)
// stands in for missing scene and prefab data: GetComponent of an absent concrete component adds it, and a
// component that it receives gets its serialized fields filled the way Unity's serialization would.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		const int maxFillDepth = 6;

		internal readonly List<Component> components = new List<Component>();
		readonly Transform m_transform;
		internal bool m_active = true;
		internal string m_tag = "Untagged";
		internal bool asset;        // a root that is not in the scene: a prefab template
		internal bool keep;         // DontDestroyOnLoad
		internal bool placeholder;
		internal int fillDepth;

		public GameObject() : this("New Game Object")
		{
		}

		public GameObject(string name) : this(name, false)
		{
			EngineLoop.addRoot(this);
		}

		internal GameObject(string name, bool asset)
		{
			this.name = name;
			this.asset = asset;
			m_transform = (Transform)attach(typeof(Transform));
		}

		public Transform transform
		{
			get { return m_transform; }
		}

		public GameObject gameObject
		{
			get { return this; }
		}

		public bool activeSelf
		{
			get { return m_active; }
		}

		/// <summary>
		/// This is internal here, while Unity's GameObject.activeInHierarchy is public to the
		/// game's scripts.
		/// </summary>
		internal bool activeInHierarchy
		{
			get
			{
				for (Transform t = m_transform; ; t = t.m_parent)
				{
					GameObject g = t.gameObject;
					if (!g.m_active || g.destroyed)
						return false;
					if (t.m_parent == null)
						return !g.asset;
				}
			}
		}

		public void SetActive(bool value)
		{
			if (m_active == value)
				return;
			m_active = value;
			EngineLoop.refreshTree(this);
		}

		public static GameObject Find(string name)
		{
			bool rooted = name.StartsWith("/");
			string[] parts = name.Split(new char[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
			if (parts.Length == 0)
				return null;
			foreach (GameObject root in EngineLoop.roots.ToArray())
			{
				GameObject found = findPath(root, parts, rooted);
				if ((object)found != null)
					return found;
			}
			return null;
		}

		static GameObject findPath(GameObject g, string[] parts, bool rooted)
		{
			if (!g.m_active || g.destroyed)
				return null;
			if (g.name == parts[parts.Length - 1])
			{
				Transform t = g.transform;
				int i = parts.Length - 2;
				for (; i >= 0; i--)
				{
					t = t.m_parent;
					if (t == null || t.gameObject.name != parts[i])
						break;
				}
				if (i < 0 && (!rooted || t.m_parent == null))
					return g;
			}
			foreach (Transform child in g.transform.children)
			{
				GameObject found = findPath(child.gameObject, parts, rooted);
				if ((object)found != null)
					return found;
			}
			return null;
		}

		// Components ---------------------------------------------------------------------------------------

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		public Component AddComponent(Type componentType)
		{
			if (componentType == null || !typeof(Component).IsAssignableFrom(componentType) || componentType.IsAbstract)
			{
				Debug.LogError("AddComponent asking for invalid type " + componentType);
				return null;
			}
			EngineLoop.beginLoading();
			try
			{
				// Only the first type of each RequireComponent is added here; Unity also adds the
				// second and third types that a RequireComponent names.
				foreach (RequireComponent r in componentType.GetCustomAttributes(typeof(RequireComponent), true))
				{
					Type need = concrete(r.m_Type0);
					if (need != null && (object)find(r.m_Type0) == null)
						AddComponent(need);
				}
				Component c = attach(componentType);
				if (placeholder)
				{
					fill(c);
					PlaceholderData.link(c);
					EngineLoop.placeholderData?.Invoke(c);
				}
				// the scene's sprite is missing art: a blank one, as big as the blank box to tap
				if (placeholder && c is BoxCollider2D)
					((BoxCollider2D)c).size = new Vector2(PlaceholderData.boxSize, PlaceholderData.boxSize);
				if (placeholder && c is SpriteRenderer)
					((SpriteRenderer)c).sprite = Sprite.Create(Texture2D.blank(), new Rect(0f, 0f, PlaceholderData.boxSize * 100f, PlaceholderData.boxSize * 100f), new Vector2(0.5f, 0.5f), 100f);
				EngineLoop.refresh(c);
				return c;
			}
			finally
			{
				EngineLoop.endLoading();
			}
		}

		// a new component without its lifecycle (the copy of Instantiate, the Transform)
		internal Component attach(Type type)
		{
			Component c = (Component)Activator.CreateInstance(type, true);
			c.m_gameObject = this;
			components.Add(c);
			EngineLoop.register(c);
			return c;
		}

		internal Component find(Type type)
		{
			foreach (Component c in components)
				if (type.IsInstanceOfType(c) && !c.destroyed)
					return c;
			return null;
		}

		public T GetComponent<T>()
		{
			return (T)(object)getComponent(typeof(T));
		}

		internal Component getComponent(Type type)
		{
			Component c = find(type);
			if ((object)c == null && placeholder)
			{
				Type t = concrete(type);
				// one renderer per object, as in Unity: a text's object has no sprite
				if (t != null && !(typeof(Renderer).IsAssignableFrom(t) && (object)find(typeof(Renderer)) != null) && !PlaceholderData.addedAtRunTime(t))
				{
					c = AddComponent(t);
					c.standIn = t != type;
				}
			}
			return c;
		}

		internal Component getComponent(string type)
		{
			foreach (Component c in components)
				if (!c.destroyed && (c.GetType().Name == type || c.GetType().FullName == type))
					return c;
			return null;
		}

		public T[] GetComponents<T>()
		{
			List<T> list = new List<T>();
			foreach (Component c in components)
				if (c is T && !c.destroyed)
					list.Add((T)(object)c);
			return list.ToArray();
		}

		public T[] GetComponentsInChildren<T>()
		{
			List<T> list = new List<T>();
			foreach (GameObject g in activeTree())
				list.AddRange(g.GetComponents<T>());
			return list.ToArray();
		}

		// what a placeholder adds for a component type: the type itself, or the usual kind of an abstract one
		Type concrete(Type t)
		{
			if (t == typeof(Renderer))
				return (object)find(typeof(TextMesh)) != null ? typeof(MeshRenderer) : typeof(SpriteRenderer);
			if (t == typeof(Collider2D))
				return typeof(BoxCollider2D);
			if (!typeof(Component).IsAssignableFrom(t) || t.ContainsGenericParameters)
				return null;
			if (t.IsAbstract)
				return typeof(MonoBehaviour).IsAssignableFrom(t) && t.Namespace != "UnityEngine" ? PlaceholderData.concreteScript(t, name) : null;
			return t;
		}

		// Placeholder data ---------------------------------------------------------------------------------

		// fills the serialized fields of a component given to a placeholder, before its Awake, as the scene's data would:
		// a null one gets a blank (but for the game's scripts that its code hands in, and what the code fills itself when
		// empty), an array or list of objects gets
		// blank elements, and the null slots of an array that the class sizes itself are filled (PlaceholderData)
		void fill(Component c)
		{
			if (fillDepth >= maxFillDepth)
				return;
			for (Type t = c.GetType(); !isEngineBase(t); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
				{
					if (!serialized(f) || PlaceholderData.runtimeScript(f))
						continue;
					object v = f.GetValue(c);
					Type ft = f.FieldType;
					bool isList = ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>);
					if (ft.IsArray || isList)
					{
						Type et = ft.IsArray ? ft.GetElementType() : ft.GetGenericArguments()[0];
						IList list = (IList)v;
						bool ofObjects = typeof(Object).IsAssignableFrom(et) && !PlaceholderData.runtimeList(f);
						if (list != null && list.Count > 0)
						{
							for (int i = 0; ft.IsArray && ofObjects && i < list.Count; i++)
								if (list[i] == null)
									list[i] = blank(et, f.Name);
						}
						else if (ft.IsArray && ft.GetArrayRank() == 1 || isList)
						{
							int n = ofObjects ? PlaceholderData.elements(f) : 0;
							if (list == null || n > 0)
								list = ft.IsArray ? Array.CreateInstance(et, n) : (IList)Activator.CreateInstance(ft);
							for (int i = 0; i < n; i++)
							{
								if (ft.IsArray)
									list[i] = blank(et, f.Name);
								else
									list.Add(blank(et, f.Name));
							}
							f.SetValue(c, list);
						}
						continue;
					}
					if (v == null && PlaceholderData.defaultedByCode(f))
						continue;
					if (v == null && (v = PlaceholderData.ownComponent(f) ? getComponent(ft) : blank(ft, f.Name)) != null)
						f.SetValue(c, v);
				}
			}
		}

		object blank(Type ft, string name)
		{
			if (ft == typeof(string))
				return "";
			if (ft != typeof(GameObject) && concrete(ft) == null)
				return Resources.blank(ft);
			// a script of the scene's own managers (on a root, like PVPManagers or Database) is that one, as the scene
			// data refers to it; a blank copy would run as a second manager (not a stand-in that a placeholder made up)
			if (typeof(MonoBehaviour).IsAssignableFrom(ft) && ft.Namespace != "UnityEngine")
				foreach (GameObject root in EngineLoop.roots)
				{
					Component manager = root.asset || root == this ? null : root.find(ft);
					if ((object)manager != null && manager.standIn)
						continue;
					if ((object)manager != null && manager.GetType() == ft)
						return manager;
				}
			// a prefab reference is a template outside the scene, anything else a child (the one that the code already
			// found by the scene's name)
			GameObject g = null;
			if (name.IndexOf("prefab", StringComparison.OrdinalIgnoreCase) >= 0)
				g = new GameObject(name, true);
			else
				foreach (Transform c in transform.children)
					if (c.gameObject.placeholder && !c.destroyed && ft != typeof(GameObject) && PlaceholderData.sceneName(c.name, name, ft)
						&& !c.gameObject.components.Exists(x => x is MonoBehaviour))
						g = c.gameObject;
			if (g == null)
				g = placeholderChild(name);
			g.placeholder = true;
			g.fillDepth = fillDepth + 1;
			if (ft == typeof(GameObject))
				return g;
			return g.getComponent(ft);
		}

		// a blank child that Transform.Find of a placeholder gives for an absent name, laid out beside its siblings, on the
		// first slot where no other part of the whole above stands (its parts' parts spread around them)
		internal GameObject placeholderChild(string name)
		{
			GameObject g = new GameObject(name, false);
			g.placeholder = true;
			g.fillDepth = fillDepth;
			g.transform.m_parent = transform;
			int k = transform.children.Count;
			transform.children.Add(g.transform);
			Transform whole = transform.m_parent == null ? null : wholeOf(transform.m_parent);
			for (;; k++)
			{
				g.transform.m_localPosition = EngineLoop.placeholderSlot?.Invoke(transform, k) ?? PlaceholderData.slot(k);
				if (whole == null || !taken(whole, g.transform, g.transform.position))
					break;
			}
			g.transform.slotted = true;
			return g;
		}

		// the nearest composite at or above a placeholder: the whole whose parts its blank parts stand among
		static Transform wholeOf(Transform from)
		{
			for (Transform t = from; t != null && t.gameObject.placeholder; t = t.m_parent)
				if (t.gameObject.components.Exists(c => !c.standIn && PlaceholderData.composite(c.GetType())))
					return t;
			return null;
		}

		// what goes with the camera (the UI: dialogs, bars, anchors) stands inside the screen, as the art places it there: a
		// blank part still on its slot whose parent is on the screen, but which passes the screen's edge by half a blank box
		// or more, is pushed back inside the edge, onto the nearest place there (along its row first, then the rows nearest
		// to it, half a unit apart) where no other part of its whole stands; before the screen is read or a finger comes
		// down (ScreenView, EngineLoop.mouseMessages)
		internal static void fitOnScreen()
		{
			Camera camera = Camera.main;
			if (camera != null && camera.transform.m_parent != null)
				fitOnScreen(camera.transform.m_parent, camera);
		}

		static void fitOnScreen(Transform parent, Camera camera)
		{
			float unit = Screen.height / (2f * camera.orthographicSize), edge = PlaceholderData.boxSize * unit / 2f;
			foreach (Transform t in parent.children.ToArray())
			{
				if (!t.gameObject.m_active || t.destroyed)
					continue;
				Vector3 s = camera.WorldToScreenPoint(t.position);
				if (t.slotted && inside(camera.WorldToScreenPoint(parent.position), -0.5f) && !inside(s, edge) && !liftList(t, s, edge, camera))
				{
					// the whole: the composite above a blank parent, or the parent that the code placed (a list's entry)
					Transform among = parent.slotted && parent.m_parent != null ? wholeOf(parent.m_parent) ?? parent : parent;
					s = new Vector3(Math.Min(Math.Max(s.x, edge), Screen.width - edge), Math.Min(Math.Max(s.y, edge), Screen.height - edge), s.z);
					moveIn(t, among, s, PlaceholderData.spacing * unit, edge, camera);
				}
				fitOnScreen(t, camera);
			}
		}

		// a list shows its entries below its top left, cut off at its edges: a blank list whose first entry's part stands
		// below the screen is lifted (its top left kept on the screen) rather than the part pushed in, above the list
		static bool liftList(Transform t, Vector3 s, float edge, Camera camera)
		{
			Transform list = EngineLoop.listOfFirstEntry?.Invoke(t);
			if (list == null || !list.slotted || s.y >= edge)
				return false;
			Vector3 top = camera.WorldToScreenPoint(list.position);
			float lift = Math.Min(edge - s.y, Screen.height - edge - top.y);
			if (lift <= 0f)
				return false;
			Vector3 local = list.m_parent.localPoint(camera.ScreenToWorldPoint(new Vector3(top.x, top.y + lift, top.z)));
			list.m_localPosition = new Vector3(local.x, local.y, list.m_localPosition.z);
			return inside(camera.WorldToScreenPoint(t.position), edge);
		}

		static void moveIn(Transform t, Transform among, Vector3 s, float step, float edge, Camera camera)
		{
			for (int row = 0; row * step < Screen.height; row = row > 0 ? -row : 1 - row)
				for (int k = 0; k * step < Screen.width; k = k > 0 ? -k : 1 - k)
				{
					Vector3 q = new Vector3(s.x + k * step, s.y + row * step, s.z), p = camera.ScreenToWorldPoint(q);
					if (inside(q, edge) && !taken(among, t, p))
					{
						Vector3 local = t.m_parent.localPoint(p);
						t.m_localPosition = new Vector3(local.x, local.y, t.m_localPosition.z);
						return;
					}
				}
		}

		static bool inside(Vector3 s, float edge)
		{
			return s.x >= edge && s.x <= Screen.width - edge && s.y >= edge && s.y <= Screen.height - edge;
		}

		static bool taken(Transform t, Transform self, Vector3 p)
		{
			Vector3 q = t.position;
			if (t != self && Math.Abs(q.x - p.x) < PlaceholderData.boxSize && Math.Abs(q.y - p.y) < PlaceholderData.boxSize)
				return true;
			foreach (Transform c in t.children)
				if (c != self && !c.destroyed && taken(c, self, p))
					return true;
			return false;
		}

		// Messages -----------------------------------------------------------------------------------------

		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			EngineLoop.sendMessage(this, methodName, true, value, options);
		}

		public void BroadcastMessage(string methodName)
		{
			broadcast(methodName, false, null, SendMessageOptions.RequireReceiver);
		}

		public void BroadcastMessage(string methodName, SendMessageOptions options)
		{
			broadcast(methodName, false, null, options);
		}

		public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options)
		{
			broadcast(methodName, true, parameter, options);
		}

		internal void broadcast(string methodName, bool hasArg, object arg, SendMessageOptions options)
		{
			bool received = false;
			foreach (GameObject g in activeTree())
				received |= EngineLoop.sendMessage(g, methodName, hasArg, arg, SendMessageOptions.DontRequireReceiver);
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("BroadcastMessage " + methodName + " has no receiver!");
		}

		// this object and its descendants that are active
		internal List<GameObject> activeTree()
		{
			List<GameObject> list = new List<GameObject>();
			if (activeInHierarchy)
				collect(this, list);
			return list;
		}

		static void collect(GameObject g, List<GameObject> list)
		{
			list.Add(g);
			foreach (Transform child in g.transform.children)
				if (child.gameObject.m_active && !child.destroyed)
					collect(child.gameObject, list);
		}
	}
}
