// Stand-in for Unity: UnityEngine.Bounds, the axis-aligned box (center and extents) the game's scripts use.
using System.Globalization;

namespace UnityEngine
{
    public struct Bounds
    {
        private Vector3 m_center;
        private Vector3 m_extents;

        public Bounds(Vector3 center, Vector3 size)
        {
            m_center = center;
            m_extents = size * 0.5f;
        }

        public Vector3 center { get { return m_center; } set { m_center = value; } }
        public Vector3 extents { get { return m_extents; } set { m_extents = value; } }
        /// <summary>
        /// Size is read-only here, while in Unity it can also be set, which sets extents to half of
        /// it.
        /// </summary>
        public Vector3 size { get { return m_extents * 2f; } }

        // Touching boxes intersect.
        public bool Intersects(Bounds bounds)
        {
            Vector3 min_a = m_center - m_extents, max_a = m_center + m_extents;
            Vector3 min_b = bounds.m_center - bounds.m_extents, max_b = bounds.m_center + bounds.m_extents;
            return min_a.x <= max_b.x && max_a.x >= min_b.x
                && min_a.y <= max_b.y && max_a.y >= min_b.y
                && min_a.z <= max_b.z && max_a.z >= min_b.z;
        }

        public Vector3 min { get { return m_center - m_extents; } }
        public Vector3 max { get { return m_center + m_extents; } }

        public void Encapsulate(Vector3 point)
        {
            Vector3 new_min = Vector3.Min(min, point);
            Vector3 new_max = Vector3.Max(max, point);
            m_center = (new_min + new_max) * 0.5f;
            m_extents = (new_max - new_min) * 0.5f;
        }

        public void Encapsulate(Bounds bounds)
        {
            Encapsulate(bounds.min);
            Encapsulate(bounds.max);
        }

        public static bool operator ==(Bounds lhs, Bounds rhs) { return lhs.m_center == rhs.m_center && lhs.m_extents == rhs.m_extents; }
        public static bool operator !=(Bounds lhs, Bounds rhs) { return !(lhs == rhs); }

        public override bool Equals(object other)
        {
            if (!(other is Bounds)) return false;
            Bounds bounds = (Bounds)other;
            return m_center.Equals(bounds.m_center) && m_extents.Equals(bounds.m_extents);
        }

        public override int GetHashCode() { return m_center.GetHashCode() ^ (m_extents.GetHashCode() << 2); }

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "Center: {0}, Extents: {1}", m_center, m_extents);
        }
    }
}
