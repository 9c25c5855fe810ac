// Stands in for UnityEngine.Component, Behaviour and MonoBehaviour: components of a GameObject, messages by
// method name, the enabled switch, and the coroutines of a script.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Component hands every lookup and message to its GameObject or to EngineLoop, which finds
	/// script methods by name through reflection. Setting Behaviour.enabled to a new value has
	/// EngineLoop.refresh call OnEnable or OnDisable, or queue the script while objects are still
	/// being built. A MonoBehaviour's coroutine takes its first step at once, then joins
	/// EngineLoop's list, which resumes it in later frames. The script also keeps its own list,
	/// which the StopCoroutine and StopAllCoroutines calls search.
	/// </summary>
	public abstract class Component : Object
	{
		internal GameObject m_gameObject;
		internal bool awoken;
		internal bool standIn;         // what a placeholder made up when asked for an abstract base (UIEventListener its UIComponent)
		internal bool enabledState;     // OnEnable called and OnDisable not yet

		public GameObject gameObject
		{
			get { return m_gameObject; }
		}

		public Transform transform
		{
			get { return m_gameObject.transform; }
		}

		public string tag
		{
			get { return m_gameObject.m_tag; }
			set { m_gameObject.m_tag = value; }
		}

		public Renderer renderer
		{
			get { return GetComponent<Renderer>(); }
		}

		public T GetComponent<T>()
		{
			return m_gameObject.GetComponent<T>();
		}

		public Component GetComponent(Type type)
		{
			return m_gameObject.getComponent(type);
		}

		public Component GetComponent(string type)
		{
			return m_gameObject.getComponent(type);
		}

		public T[] GetComponents<T>()
		{
			return m_gameObject.GetComponents<T>();
		}

		public T GetComponentInChildren<T>()
		{
			foreach (GameObject g in m_gameObject.activeTree())
			{
				Component c = g.find(typeof(T));
				if ((object)c != null)
					return (T)(object)c;
			}
			// missing prefab data: the first placeholder of the tree (itself, or a prefab's copy under it) holds it
			foreach (GameObject g in m_gameObject.activeTree())
				if (g.placeholder)
					return g.GetComponent<T>();
			return default(T);
		}

		public T[] GetComponentsInChildren<T>()
		{
			return m_gameObject.GetComponentsInChildren<T>();
		}

		public void SendMessage(string methodName, object value)
		{
			EngineLoop.sendMessage(m_gameObject, methodName, true, value, SendMessageOptions.RequireReceiver);
		}

		public void SendMessage(string methodName, SendMessageOptions options)
		{
			EngineLoop.sendMessage(m_gameObject, methodName, false, null, options);
		}

		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			EngineLoop.sendMessage(m_gameObject, methodName, true, value, options);
		}

		public void SendMessageUpwards(string methodName, SendMessageOptions options)
		{
			bool received = false;
			for (Transform t = transform; t != null; t = t.m_parent)
				received |= EngineLoop.sendMessage(t.gameObject, methodName, false, null, SendMessageOptions.DontRequireReceiver);
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		public void BroadcastMessage(string methodName)
		{
			m_gameObject.broadcast(methodName, false, null, SendMessageOptions.RequireReceiver);
		}

		public void BroadcastMessage(string methodName, object parameter)
		{
			m_gameObject.broadcast(methodName, true, parameter, SendMessageOptions.RequireReceiver);
		}

		public void BroadcastMessage(string methodName, SendMessageOptions options)
		{
			m_gameObject.broadcast(methodName, false, null, options);
		}

		public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options)
		{
			m_gameObject.broadcast(methodName, true, parameter, options);
		}
	}

	public abstract class Behaviour : Component
	{
		internal bool m_enabled = true;

		public bool enabled
		{
			get { return m_enabled; }
			set
			{
				if (m_enabled == value)
					return;
				m_enabled = value;
				EngineLoop.refresh(this);
			}
		}
	}

	public abstract class MonoBehaviour : Behaviour
	{
		internal bool startDone;
		internal readonly List<Coroutine> routines = new List<Coroutine>();

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			return startCoroutine(routine, null);
		}

		public Coroutine StartCoroutine(string methodName)
		{
			return startCoroutine(methodName, false, null);
		}

		public Coroutine StartCoroutine(string methodName, object value)
		{
			return startCoroutine(methodName, true, value);
		}

		Coroutine startCoroutine(string methodName, bool hasArg, object value)
		{
			object r;
			if (!EngineLoop.invoke(this, methodName, hasArg, value, out r) || !(r is IEnumerator))
			{
				Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
				return null;
			}
			return startCoroutine((IEnumerator)r, methodName);
		}

		internal Coroutine startCoroutine(IEnumerator routine, string methodName)
		{
			if (routine == null)
			{
				Debug.LogError("StartCoroutine: the routine is null");
				return null;
			}
			if (!gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
				return null;
			}
			Coroutine c = new Coroutine(this, routine, methodName);
			routines.Add(c);
			c.step();
			EngineLoop.coroutines.Add(c);
			return c;
		}

		public void StopCoroutine(string methodName)
		{
			foreach (Coroutine c in routines.ToArray())
				if (c.methodName == methodName)
					c.stop();
		}

		public void StopCoroutine(Coroutine routine)
		{
			if (routine != null && routine.owner == this)
				routine.stop();
		}

		public void StopAllCoroutines()
		{
			foreach (Coroutine c in routines.ToArray())
				c.stop();
		}
	}
}
