// Stand-ins for Unity's value types UnityEngine.Vector3, Quaternion and Color.
using System;
using System.Globalization;

namespace UnityEngine
{
    public struct Vector3
    {
        public float x;
        public float y;
        public float z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public Vector3(float x, float y) : this(x, y, 0f)
        {
        }

        public static Vector3 zero
        {
            get { return new Vector3(0f, 0f, 0f); }
        }

        public static Vector3 one
        {
            get { return new Vector3(1f, 1f, 1f); }
        }

        public static float Distance(Vector3 a, Vector3 b)
        {
            Vector3 d = a - b;
            return (float)Math.Sqrt(d.x * d.x + d.y * d.y + d.z * d.z);
        }

        public static Vector3 operator +(Vector3 a, Vector3 b)
        {
            return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        }

        public static Vector3 operator -(Vector3 a, Vector3 b)
        {
            return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        }

        public static Vector3 operator *(Vector3 a, float f)
        {
            return new Vector3(a.x * f, a.y * f, a.z * f);
        }

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "({0:F2}, {1:F2}, {2:F2})", x, y, z);
        }
    }

    /// <summary>
    /// Holds a turn as its Euler angles, which is all these 2D scenes need.
    /// </summary>
    public struct Quaternion
    {
        internal Vector3 euler;

        public static Quaternion identity
        {
            // Here the default Quaternion is the identity turn, whereas in Unity
            // default(Quaternion) is all zeros and only Quaternion.identity is the identity.
            get { return new Quaternion(); }
        }

        /// <summary>
        /// Each angle read back between 0 and 360, as Unity gives it.
        /// </summary>
        public Vector3 eulerAngles
        {
            get { return new Vector3(Normalize(euler.x), Normalize(euler.y), Normalize(euler.z)); }
        }

        public static Quaternion Euler(Vector3 euler)
        {
            // The angles are kept as given, so eulerAngles only wraps them into 0 to 360; Unity
            // stores a true rotation and may read back a different but equivalent set.
            return new Quaternion { euler = euler };
        }

        private static float Normalize(float angle)
        {
            angle %= 360f;
            return angle < 0f ? angle + 360f : angle;
        }
    }

    public struct Color
    {
        public float r;
        public float g;
        public float b;
        public float a;

        public Color(float r, float g, float b, float a)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public static Color white
        {
            get { return new Color(1f, 1f, 1f, 1f); }
        }

        public static Color black
        {
            get { return new Color(0f, 0f, 0f, 1f); }
        }

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "RGBA({0:F3}, {1:F3}, {2:F3}, {3:F3})", r, g, b, a);
        }
    }
}
