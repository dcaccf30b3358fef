// Stand-in for Unity: UnityEngine.Rect, the 2D rectangle (x, y, width, height) the game's scripts use.
using System.Globalization;

namespace UnityEngine
{
    public struct Rect
    {
        private float m_x;
        private float m_y;
        private float m_width;
        private float m_height;

        public Rect(float x, float y, float width, float height)
        {
            m_x = x;
            m_y = y;
            m_width = width;
            m_height = height;
        }

        public float x { get { return m_x; } set { m_x = value; } }
        public float y { get { return m_y; } set { m_y = value; } }
        public float width { get { return m_width; } set { m_width = value; } }
        public float height { get { return m_height; } set { m_height = value; } }

        // Setting the center moves the rectangle and keeps its size.
        public Vector2 center
        {
            get { return new Vector2(m_x + m_width / 2f, m_y + m_height / 2f); }
            set
            {
                m_x = value.x - m_width / 2f;
                m_y = value.y - m_height / 2f;
            }
        }

        public static bool operator ==(Rect lhs, Rect rhs)
        {
            return lhs.m_x == rhs.m_x && lhs.m_y == rhs.m_y && lhs.m_width == rhs.m_width && lhs.m_height == rhs.m_height;
        }

        public static bool operator !=(Rect lhs, Rect rhs) { return !(lhs == rhs); }

        public override bool Equals(object other)
        {
            if (!(other is Rect)) return false;
            Rect rect = (Rect)other;
            return m_x.Equals(rect.m_x) && m_y.Equals(rect.m_y) && m_width.Equals(rect.m_width) && m_height.Equals(rect.m_height);
        }

        public override int GetHashCode() { return m_x.GetHashCode() ^ (m_width.GetHashCode() << 2) ^ (m_y.GetHashCode() >> 2) ^ (m_height.GetHashCode() >> 1); }

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "(x:{0:F2}, y:{1:F2}, width:{2:F2}, height:{3:F2})", m_x, m_y, m_width, m_height);
        }
    }
}
