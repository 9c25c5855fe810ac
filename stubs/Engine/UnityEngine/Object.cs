// Stands in for UnityEngine.Object: the base of engine objects, with Unity's "destroyed equals null",
// Destroy at the end of the frame, DontDestroyOnLoad, and Instantiate (a deep copy of a GameObject hierarchy
// whose references inside the copied hierarchy point to the copies, as Unity's serialization does).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	public class Object
	{
		static int lastId;
		internal readonly int id = ++lastId;
		internal bool destroyed;
		string m_name = "";

		public string name
		{
			get
			{
				Component c = this as Component;
				return c != null ? c.gameObject.name : m_name;
			}
			set
			{
				Component c = this as Component;
				if (c != null)
					c.gameObject.name = value;
				else
					m_name = value ?? "";
			}
		}

		internal static bool alive(Object o)
		{
			return (object)o != null && !o.destroyed;
		}

		public static bool operator ==(Object a, Object b)
		{
			bool la = alive(a), lb = alive(b);
			if (!la || !lb)
				return la == lb;
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b)
		{
			return !(a == b);
		}

		public static implicit operator bool(Object o)
		{
			return alive(o);
		}

		/// <summary>
		/// Compares references only, so a destroyed object's Equals(null) is false here, whereas
		/// Unity's Equals treats a destroyed object as null, just as == does.
		/// </summary>
		public override bool Equals(object other)
		{
			return ReferenceEquals(this, other);
		}

		public override int GetHashCode()
		{
			return id;
		}

		public override string ToString()
		{
			return name + " (" + GetType().FullName + ")";
		}

		public static void Destroy(Object obj)
		{
			EngineLoop.destroyLater(obj, 0f);
		}

		public static void Destroy(Object obj, float t)
		{
			EngineLoop.destroyLater(obj, t);
		}

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject g = target as GameObject;
			if ((object)g == null && target is Component)
				g = ((Component)target).gameObject;
			if ((object)g == null)
				return;
			if (g.transform.m_parent != null)
			{
				Debug.LogWarning("DontDestroyOnLoad only works for root GameObjects or components on root GameObjects.");
				return;
			}
			g.keep = true;
		}

		public static Object Instantiate(Object original)
		{
			return instantiate(original, false, Vector3.zero, Quaternion.identity);
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			return instantiate(original, true, position, rotation);
		}

		public static T Instantiate<T>(T original) where T : Object
		{
			return (T)instantiate(original, false, Vector3.zero, Quaternion.identity);
		}

		// The copy -----------------------------------------------------------------------------------------

		static Object instantiate(Object original, bool place, Vector3 position, Quaternion rotation)
		{
			if (!alive(original))
				throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject src = original as GameObject;
			if ((object)src == null && original is Component)
				src = ((Component)original).gameObject;
			if ((object)src == null)
			{
				// an asset (sprite, material, texture...): a plain copy
				Object copy = (Object)original.MemberwiseClone();
				// MemberwiseClone is shallow, so any reference field already set, such as a
				// Texture2D's pixel array, stays shared with the original, whereas Unity's copy of
				// an asset is independent of it.
				copy.m_name = original.m_name + "(Clone)";
				copy.destroyed = false;
				return copy;
			}
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			EngineLoop.beginLoading();
			try
			{
				Transform st = src.transform;
				GameObject root = cloneTree(src, map);
				root.name = src.name + "(Clone)";
				Transform rt = root.transform;
				rt.m_localPosition = place ? position : st.position;
				rt.m_localRotation = place ? rotation : st.rotation;
				rt.m_localScale = st.m_localScale;
				foreach (KeyValuePair<Object, Object> pair in map)
					if (pair.Key is Component && !(pair.Key is Transform))
						copyComponent((Component)pair.Key, (Component)pair.Value, map);
				root.asset = false;
				EngineLoop.addRoot(root);
				EngineLoop.refreshTree(root);
				return map[original];
			}
			finally
			{
				EngineLoop.endLoading();
			}
		}

		static GameObject cloneTree(GameObject s, Dictionary<Object, Object> map)
		{
			GameObject g = new GameObject(s.name, true);
			g.m_active = s.m_active;
			g.m_tag = s.m_tag;
			g.placeholder = s.placeholder;
			g.fillDepth = s.fillDepth;
			map[s] = g;
			map[s.transform] = g.transform;
			foreach (Component c in s.components)
				if (!(c is Transform) && !c.destroyed)
					map[c] = g.attach(c.GetType());
			foreach (Transform child in s.transform.children)
			{
				if (child.destroyed)
					continue;
				GameObject cg = cloneTree(child.gameObject, map);
				Transform ct = cg.transform;
				ct.m_localPosition = child.m_localPosition;
				ct.m_localRotation = child.m_localRotation;
				ct.m_localScale = child.m_localScale;
				ct.slotted = child.slotted;
				ct.m_parent = g.transform;
				g.transform.children.Add(ct);
			}
			return g;
		}

		static void copyComponent(Component src, Component dst, Dictionary<Object, Object> map)
		{
			if (src is Behaviour)
				((Behaviour)dst).m_enabled = ((Behaviour)src).m_enabled;
			for (Type t = src.GetType(); !isEngineBase(t); t = t.BaseType)
			{
				// For components in the UnityEngine namespace, only value-type, string and
				// engine-object fields are carried over, and any other reference field keeps the
				// fresh component's own value, whereas Unity's Instantiate copies a built-in
				// component's whole state.
				bool engine = t.Namespace == "UnityEngine";
				foreach (FieldInfo f in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
				{
					// the engine's own components copy their state; scripts copy what Unity serializes
					if (engine ? !copiedAsIs(f.FieldType) : !(serialized(f) && serializable(f.FieldType)))
						continue;
					f.SetValue(dst, remap(f.GetValue(src), map, 0));
				}
			}
		}

		internal static bool isEngineBase(Type t)
		{
			return t == null || t == typeof(MonoBehaviour) || t == typeof(Behaviour) || t == typeof(Component) || t == typeof(Object);
		}

		static bool copiedAsIs(Type ft)
		{
			return ft.IsValueType || ft == typeof(string) || typeof(Object).IsAssignableFrom(ft);
		}

		// public or [SerializeField], not static, readonly, const or [NonSerialized]
		internal static bool serialized(FieldInfo f)
		{
			if (f.IsStatic || f.IsInitOnly || f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute), false))
				return false;
			return f.IsPublic || f.IsDefined(typeof(SerializeField), false);
		}

		// the field types that Unity's serialization keeps
		static bool serializable(Type ft)
		{
			if (ft.IsPrimitive || ft.IsEnum || ft == typeof(string) || typeof(Object).IsAssignableFrom(ft))
				return true;
			if (ft.IsArray)
				return ft.GetArrayRank() == 1 && serializable(ft.GetElementType());
			if (ft.IsGenericType)
				return ft.GetGenericTypeDefinition() == typeof(List<>) && serializable(ft.GetGenericArguments()[0]);
			if (ft.IsValueType)
				return ft.Namespace == "UnityEngine" || ft.IsDefined(typeof(SerializableAttribute), false);
			return !ft.IsAbstract && !typeof(Delegate).IsAssignableFrom(ft) && ft.Assembly != typeof(object).Assembly
				&& ft.IsDefined(typeof(SerializableAttribute), false);
		}

		static object remap(object v, Dictionary<Object, Object> map, int depth)
		{
			if (v == null)
				return null;
			Object o = v as Object;
			if ((object)o != null)
			{
				Object copy;
				return map.TryGetValue(o, out copy) ? copy : o;
			}
			Type vt = v.GetType();
			Array a = v as Array;
			if (a != null)
			{
				Array b = Array.CreateInstance(vt.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++)
					b.SetValue(remap(a.GetValue(i), map, depth), i);
				return b;
			}
			if (vt.IsGenericType && vt.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList list = (IList)Activator.CreateInstance(vt);
				foreach (object x in (IList)v)
					list.Add(remap(x, map, depth));
				return list;
			}
			if (vt.IsValueType || vt == typeof(string) || depth >= 7 || !serializable(vt))
				return v;
			// a [Serializable] class: Unity keeps a copy of it per object
			object n = vt.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
				? Activator.CreateInstance(vt, true) : RuntimeHelpers.GetUninitializedObject(vt);
			for (Type t = vt; t != null && t != typeof(object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
					if (serialized(f) && serializable(f.FieldType))
						f.SetValue(n, remap(f.GetValue(v), map, depth + 1));
			return n;
		}
	}
}
