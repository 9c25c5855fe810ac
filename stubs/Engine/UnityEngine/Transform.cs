// Stands in for UnityEngine.Transform: the hierarchy (parent, children, Find by "a/b" path) and the local
// position, rotation and scale, composed through the parents into world values as Unity does.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class Transform : Component, IEnumerable
	{
		internal Vector3 m_localPosition;
		internal Quaternion m_localRotation = Quaternion.identity;
		internal Vector3 m_localScale = Vector3.one;
		internal Transform m_parent;
		internal readonly List<Transform> children = new List<Transform>();
		internal bool slotted;	// a blank part on the slot that its placeholder gave it, which the code has not placed

		// Unity's Transform is only made by its GameObject
		Transform()
		{
		}

		public Transform parent
		{
			get { return m_parent; }
			set
			{
				if (ReferenceEquals(value, m_parent))
					return;
				for (Transform t = value; t != null; t = t.m_parent)
					if (ReferenceEquals(t, this))
						return;
				// keeps the world position, rotation and scale
				Vector3 p = position, s = lossyScale;
				Quaternion r = rotation;
				if (m_parent != null)
					m_parent.children.Remove(this);
				else
					EngineLoop.removeRoot(gameObject);
				m_parent = value;
				gameObject.asset = false;
				if (value != null)
					value.children.Add(this);
				else
					EngineLoop.addRoot(gameObject);
				position = p;
				rotation = r;
				m_localScale = divide(s, value == null ? Vector3.one : value.lossyScale);
				EngineLoop.refreshTree(gameObject);
			}
		}

		public int childCount
		{
			get { return children.Count; }
		}

		public IEnumerator GetEnumerator()
		{
			return children.ToArray().GetEnumerator();
		}

		public Transform Find(string name)
		{
			Transform t = this;
			foreach (string part in name.Split(new char[] { '/' }, StringSplitOptions.RemoveEmptyEntries))
			{
				Transform next = null;
				foreach (Transform c in t.children)
					if (c.gameObject.name == part && !c.destroyed)
					{
						next = c;
						break;
					}
				// the placeholder named a blank after the field that holds it ("scrollContent", "accountResetDialog"), the scene
				// by what it is ("Content", "AccountResetDialog"): the name ends both the field's and its script's
				if (next == null && t.gameObject.placeholder)
					foreach (Transform c in t.children)
						if (c.gameObject.placeholder && !c.destroyed && named(c.gameObject, part))
						{
							next = c;
							break;
						}
				// A part not found under a placeholder is made by placeholderChild, where Unity's
				// Find would return null.
				if (next == null)
				{
					if (!t.gameObject.placeholder)
						return null;
					next = t.gameObject.placeholderChild(part).transform;
				}
				t = next;
			}
			return t;
		}

		static bool named(GameObject g, string name)
		{
			foreach (Component c in g.components)
				if (c is MonoBehaviour && c.GetType().Namespace != "UnityEngine" && PlaceholderData.sceneName(name, g.name, c.GetType()))
					return true;
			return false;
		}

		public Transform FindChild(string name)
		{
			return Find(name);
		}

		public Vector3 localPosition
		{
			get { return m_localPosition; }
			set
			{
				m_localPosition = value;
				slotted = false;
			}
		}

		public Quaternion localRotation
		{
			get { return m_localRotation; }
			set { m_localRotation = Quaternion.Normalize(value); }
		}

		public Vector3 localScale
		{
			get { return m_localScale; }
			set { m_localScale = value; }
		}

		public Vector3 position
		{
			get { return m_parent == null ? m_localPosition : m_parent.worldPoint(m_localPosition); }
			set
			{
				m_localPosition = m_parent == null ? value : m_parent.localPoint(value);
				slotted = false;
			}
		}

		public Quaternion rotation
		{
			get
			{
				Quaternion q = m_localRotation;
				for (Transform t = m_parent; t != null; t = t.m_parent)
					q = t.m_localRotation * q;
				return q;
			}
			set
			{
				Quaternion q = Quaternion.Normalize(value);
				m_localRotation = m_parent == null ? q : Quaternion.Normalize(Quaternion.Inverse(m_parent.rotation) * q);
			}
		}

		/// <summary>
		/// Read-only in this stub, unlike Unity, where setting eulerAngles sets the rotation.
		/// </summary>
		public Vector3 eulerAngles
		{
			get { return rotation.eulerAngles; }
		}

		// turns about an axis of its own by an angle in degrees
		public void Rotate(Vector3 axis, float angle)
		{
			Vector3 a = axis.normalized;
			double half = angle * Math.PI / 360.0;
			float s = (float)Math.Sin(half);
			m_localRotation = Quaternion.Normalize(m_localRotation * new Quaternion(a.x * s, a.y * s, a.z * s, (float)Math.Cos(half)));
		}

		/// <summary>
		/// Internal here, unlike Unity, where lossyScale is public.
		/// </summary>
		internal Vector3 lossyScale
		{
			get
			{
				Vector3 s = m_localScale;
				for (Transform t = m_parent; t != null; t = t.m_parent)
					s = Vector3.Scale(t.m_localScale, s);
				return s;
			}
		}

		// a point of this transform's space in world space
		internal Vector3 worldPoint(Vector3 p)
		{
			for (Transform t = this; t != null; t = t.m_parent)
				p = t.m_localPosition + t.m_localRotation * Vector3.Scale(t.m_localScale, p);
			return p;
		}

		// a world point in this transform's space
		internal Vector3 localPoint(Vector3 w)
		{
			if (m_parent != null)
				w = m_parent.localPoint(w);
			return divide(Quaternion.Inverse(m_localRotation) * (w - m_localPosition), m_localScale);
		}

		// the world box around a box of this transform's space
		internal Bounds worldBounds(Bounds local)
		{
			Vector3 lo = local.min, hi = local.max;
			Bounds b = new Bounds(worldPoint(lo), Vector3.zero);
			for (int i = 1; i < 8; i++)
				b.Encapsulate(worldPoint(new Vector3((i & 1) != 0 ? hi.x : lo.x, (i & 2) != 0 ? hi.y : lo.y, (i & 4) != 0 ? hi.z : lo.z)));
			return b;
		}

		static Vector3 divide(Vector3 v, Vector3 s)
		{
			return new Vector3(s.x != 0f ? v.x / s.x : 0f, s.y != 0f ? v.y / s.y : 0f, s.z != 0f ? v.z / s.z : 0f);
		}
	}
}
