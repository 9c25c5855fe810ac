// Stands in for UnityEngine.Rect: an axis-aligned rectangle (x, y, width, height).
namespace UnityEngine
{
	public struct Rect
	{
		float m_x, m_y, m_w, m_h;

		public Rect(float x, float y, float width, float height)
		{
			m_x = x;
			m_y = y;
			m_w = width;
			m_h = height;
		}

		public Rect(Rect source) : this(source.m_x, source.m_y, source.m_w, source.m_h) { }

		public static Rect MinMaxRect(float xmin, float ymin, float xmax, float ymax)
		{
			return new Rect(xmin, ymin, xmax - xmin, ymax - ymin);
		}

		/// <summary>
		/// Read-only here; Unity's Rect also lets these be set.
		/// </summary>
		public float width { get { return m_w; } }
		public float height { get { return m_h; } }
		public float xMin { get { return m_x; } }
		public float yMin { get { return m_y; } }
		public float xMax { get { return m_x + m_w; } }
		public float yMax { get { return m_y + m_h; } }
	}
}
