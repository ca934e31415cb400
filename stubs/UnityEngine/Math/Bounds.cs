// Stand-in for UnityEngine's Bounds (Unity 4 API): an axis-aligned box, with Unity's containment and ray tests.
using System.Globalization;

namespace UnityEngine
{
	public struct Bounds
	{
		Vector3 m_Center;
		Vector3 m_Extents;

		public Bounds(Vector3 center, Vector3 size)
		{
			m_Center = center;
			m_Extents = size * 0.5f;
		}

		public Vector3 center { get { return m_Center; } set { m_Center = value; } }
		public Vector3 size { get { return m_Extents * 2f; } set { m_Extents = value * 0.5f; } }
		public Vector3 extents { get { return m_Extents; } set { m_Extents = value; } }
		public Vector3 min { get { return m_Center - m_Extents; } }
		public Vector3 max { get { return m_Center + m_Extents; } }

		public void SetMinMax(Vector3 min, Vector3 max)
		{
			m_Extents = (max - min) * 0.5f;
			m_Center = min + m_Extents;
		}

		public void Encapsulate(Vector3 point)
		{
			SetMinMax(Vector3.Min(min, point), Vector3.Max(max, point));
		}

		public void Encapsulate(Bounds bounds)
		{
			Encapsulate(bounds.m_Center - bounds.m_Extents);
			Encapsulate(bounds.m_Center + bounds.m_Extents);
		}

		// Faces included.
		public bool Contains(Vector3 point)
		{
			Vector3 lo = min;
			Vector3 hi = max;
			return point.x >= lo.x && point.x <= hi.x && point.y >= lo.y && point.y <= hi.y && point.z >= lo.z && point.z <= hi.z;
		}

		public bool Intersects(Bounds bounds)
		{
			Vector3 lo = min;
			Vector3 hi = max;
			Vector3 olo = bounds.min;
			Vector3 ohi = bounds.max;
			return lo.x <= ohi.x && hi.x >= olo.x && lo.y <= ohi.y && hi.y >= olo.y && lo.z <= ohi.z && hi.z >= olo.z;
		}

		// Squared distance from the point to the box (0 inside).
		public float SqrDistance(Vector3 point)
		{
			float d = 0f;
			for (int i = 0; i < 3; i++)
			{
				float lo = m_Center[i] - m_Extents[i];
				float hi = m_Center[i] + m_Extents[i];
				float p = point[i];
				if (p < lo)
				{
					d += (p - lo) * (p - lo);
				}
				else if (p > hi)
				{
					d += (p - hi) * (p - hi);
				}
			}
			return d;
		}

		public bool IntersectRay(Ray ray)
		{
			float distance;
			return IntersectRay(ray, out distance);
		}

		// Unity's slab test. distance is the entry distance along the ray (negative when the origin is inside).
		public bool IntersectRay(Ray ray, out float distance)
		{
			float tmin = float.NegativeInfinity;
			float tmax = float.PositiveInfinity;
			Vector3 p = m_Center - ray.origin;
			Vector3 dir = ray.direction;
			distance = 0f;
			for (int i = 0; i < 3; i++)
			{
				float f = 1f / dir[i];
				float t0 = (p[i] + m_Extents[i]) * f;
				float t1 = (p[i] - m_Extents[i]) * f;
				if (t0 < t1)
				{
					if (t0 > tmin)
					{
						tmin = t0;
					}
					if (t1 < tmax)
					{
						tmax = t1;
					}
				}
				else
				{
					if (t1 > tmin)
					{
						tmin = t1;
					}
					if (t0 < tmax)
					{
						tmax = t0;
					}
				}
				if (tmin > tmax || tmax < 0f)
				{
					return false;
				}
			}
			distance = tmin;
			return true;
		}

		public override string ToString()
		{
			return string.Format(CultureInfo.InvariantCulture, "Center: {0}, Extents: {1}", m_Center, m_Extents);
		}
	}
}
