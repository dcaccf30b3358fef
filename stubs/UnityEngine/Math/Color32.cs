// Stand-in for Unity: UnityEngine.Color32, the byte RGBA color the game's scripts use (particle colors).
using System;
using System.Globalization;

namespace UnityEngine
{
    public struct Color32
    {
        public byte r;
        public byte g;
        public byte b;
        public byte a;

        // Each channel clamped to 0..1, then scaled to 0..255 and rounded.
        public static implicit operator Color32(Color c)
        {
            Color32 result = new Color32();
            result.r = ToByte(c.r);
            result.g = ToByte(c.g);
            result.b = ToByte(c.b);
            result.a = ToByte(c.a);
            return result;
        }

        public static implicit operator Color(Color32 c)
        {
            return new Color(c.r / 255f, c.g / 255f, c.b / 255f, c.a / 255f);
        }

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "RGBA({0}, {1}, {2}, {3})", r, g, b, a);
        }

        private static byte ToByte(float value)
        {
            return (byte)Math.Round(Mathf.Clamp(value, 0f, 1f) * 255f);
        }
    }
}
