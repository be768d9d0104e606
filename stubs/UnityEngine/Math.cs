// Stand-in for Unity's math types: Vector2, Vector3, Quaternion, Color, Mathf and Random.
// The math is Unity's: left-handed axes, Euler angles applied in Z, X, Y order and read back in 0..360.
using System;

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

        public static Vector3 zero { get { return new Vector3(0, 0, 0); } }
        public static Vector3 one { get { return new Vector3(1, 1, 1); } }
        public static Vector3 forward { get { return new Vector3(0, 0, 1); } }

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

        public static Vector3 operator -(Vector3 a)
        {
            return new Vector3(-a.x, -a.y, -a.z);
        }

        public static Vector3 operator *(Vector3 a, float d)
        {
            return new Vector3(a.x * d, a.y * d, a.z * d);
        }

        public static Vector3 operator *(float d, Vector3 a)
        {
            return new Vector3(a.x * d, a.y * d, a.z * d);
        }

        public static Vector3 operator /(Vector3 a, float d)
        {
            return new Vector3(a.x / d, a.y / d, a.z / d);
        }

        // As Unity: equal when closer than 1e-5.
        public static bool operator ==(Vector3 lhs, Vector3 rhs)
        {
            float dx = lhs.x - rhs.x, dy = lhs.y - rhs.y, dz = lhs.z - rhs.z;
            return dx * dx + dy * dy + dz * dz < 9.99999944E-11f;
        }

        public static bool operator !=(Vector3 lhs, Vector3 rhs)
        {
            return !(lhs == rhs);
        }

        public static implicit operator Vector2(Vector3 v)
        {
            return new Vector2(v.x, v.y);
        }

        public static implicit operator Vector3(Vector2 v)
        {
            return new Vector3(v.x, v.y, 0);
        }

        public override bool Equals(object other)
        {
            return other is Vector3 v && x.Equals(v.x) && y.Equals(v.y) && z.Equals(v.z);
        }

        public override int GetHashCode()
        {
            return HashCode.Combine(x, y, z);
        }

        /// <summary>
        /// The numbers use the current culture's decimal separator, unlike Unity, which formats
        /// them with the invariant culture, so on a machine whose culture writes a comma this stub
        /// prints "(1,50, 2,00, 0,00)" where Unity prints "(1.50, 2.00, 0.00)".
        /// </summary>
        public override string ToString()
        {
            return "(" + x.ToString("F2") + ", " + y.ToString("F2") + ", " + z.ToString("F2") + ")";
        }
    }

    public struct Vector2
    {
        public float x;
        public float y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }

        public static Vector2 left { get { return new Vector2(-1, 0); } }
        public static Vector2 right { get { return new Vector2(1, 0); } }

        public static float Distance(Vector2 a, Vector2 b)
        {
            float dx = a.x - b.x, dy = a.y - b.y;
            return (float)Math.Sqrt(dx * dx + dy * dy);
        }

        // t is clamped to 0..1, as in Unity.
        public static Vector2 Lerp(Vector2 a, Vector2 b, float t)
        {
            t = Mathf.Clamp(t, 0, 1);
            return new Vector2(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t);
        }

        public static Vector2 operator -(Vector2 a, Vector2 b)
        {
            return new Vector2(a.x - b.x, a.y - b.y);
        }

        public static Vector2 operator *(Vector2 a, float d)
        {
            return new Vector2(a.x * d, a.y * d);
        }

        /// <summary>
        /// As with Vector3, this uses the current culture, while Unity formats with the invariant
        /// culture.
        /// </summary>
        public override string ToString()
        {
            return "(" + x.ToString("F2") + ", " + y.ToString("F2") + ")";
        }
    }

    public struct Quaternion
    {
        public float x;
        public float y;
        public float z;
        public float w;

        public Quaternion(float x, float y, float z, float w)
        {
            this.x = x;
            this.y = y;
            this.z = z;
            this.w = w;
        }

        public static Quaternion identity { get { return new Quaternion(0, 0, 0, 1); } }

        // Rotates about z, then x, then y (Unity's order): q = qy * qx * qz.
        public static Quaternion Euler(Vector3 euler)
        {
            double hx = euler.x * Math.PI / 360, hy = euler.y * Math.PI / 360, hz = euler.z * Math.PI / 360;
            double sx = Math.Sin(hx), cx = Math.Cos(hx);
            double sy = Math.Sin(hy), cy = Math.Cos(hy);
            double sz = Math.Sin(hz), cz = Math.Cos(hz);
            return new Quaternion(
                (float)(cy * sx * cz + sy * cx * sz),
                (float)(sy * cx * cz - cy * sx * sz),
                (float)(cy * cx * sz - sy * sx * cz),
                (float)(cy * cx * cz + sy * sx * sz));
        }

        // Each angle in 0..360; at x = +-90 (gimbal lock) z is 0 and y takes the whole turn.
        public Vector3 eulerAngles
        {
            get
            {
                double n = Math.Sqrt((double)x * x + (double)y * y + (double)z * z + (double)w * w);
                if (n == 0)
                {
                    return Vector3.zero;
                }
                double qx = x / n, qy = y / n, qz = z / n, qw = w / n;
                double m00 = 1 - 2 * (qy * qy + qz * qz);
                double m02 = 2 * (qx * qz + qy * qw);
                double m10 = 2 * (qx * qy + qz * qw);
                double m11 = 1 - 2 * (qx * qx + qz * qz);
                double m12 = 2 * (qy * qz - qx * qw);
                double m20 = 2 * (qx * qz - qy * qw);
                double m22 = 1 - 2 * (qx * qx + qy * qy);
                double ex, ey, ez;
                if (Math.Abs(m12) < 0.999999)
                {
                    ex = Math.Asin(-m12);
                    ey = Math.Atan2(m02, m22);
                    ez = Math.Atan2(m10, m11);
                }
                else
                {
                    ex = m12 < 0 ? Math.PI / 2 : -Math.PI / 2;
                    ey = Math.Atan2(-m20, m00);
                    ez = 0;
                }
                return new Vector3(Degrees360(ex), Degrees360(ey), Degrees360(ez));
            }
        }

        // The rotation whose z axis points along forward and whose y axis leans to world up.
        public static Quaternion LookRotation(Vector3 forward)
        {
            double fl = Math.Sqrt((double)forward.x * forward.x + (double)forward.y * forward.y + (double)forward.z * forward.z);
            if (fl < 1e-6)
            {
                // Unity logs "Look rotation viewing vector is zero" and returns identity.
                return identity;
            }
            double fx = forward.x / fl, fy = forward.y / fl, fz = forward.z / fl;
            // right = up x forward, with up = (0, 1, 0)
            double rx = fz, ry = 0, rz = -fx;
            double rl = Math.Sqrt(rx * rx + rz * rz);
            if (rl < 1e-6)
            {
                // Straight up or down: a pure pitch.
                return Euler(new Vector3(fy > 0 ? -90 : 90, 0, 0));
            }
            rx /= rl;
            rz /= rl;
            // up' = forward x right
            double ux = fy * rz - fz * ry, uy = fz * rx - fx * rz, uz = fx * ry - fy * rx;
            return FromMatrix(rx, ux, fx, ry, uy, fy, rz, uz, fz);
        }

        // Rows of a rotation matrix whose columns are the rotated x, y and z axes.
        static Quaternion FromMatrix(double m00, double m01, double m02, double m10, double m11, double m12, double m20, double m21, double m22)
        {
            double trace = m00 + m11 + m22;
            double qx, qy, qz, qw;
            if (trace > 0)
            {
                double s = Math.Sqrt(trace + 1) * 2;
                qw = s / 4;
                qx = (m21 - m12) / s;
                qy = (m02 - m20) / s;
                qz = (m10 - m01) / s;
            }
            else if (m00 > m11 && m00 > m22)
            {
                double s = Math.Sqrt(1 + m00 - m11 - m22) * 2;
                qw = (m21 - m12) / s;
                qx = s / 4;
                qy = (m01 + m10) / s;
                qz = (m02 + m20) / s;
            }
            else if (m11 > m22)
            {
                double s = Math.Sqrt(1 + m11 - m00 - m22) * 2;
                qw = (m02 - m20) / s;
                qx = (m01 + m10) / s;
                qy = s / 4;
                qz = (m12 + m21) / s;
            }
            else
            {
                double s = Math.Sqrt(1 + m22 - m00 - m11) * 2;
                qw = (m10 - m01) / s;
                qx = (m02 + m20) / s;
                qy = (m12 + m21) / s;
                qz = s / 4;
            }
            return new Quaternion((float)qx, (float)qy, (float)qz, (float)qw);
        }

        static float Degrees360(double radians)
        {
            double d = radians * 180 / Math.PI % 360;
            if (d < 0)
            {
                d += 360;
            }
            float f = (float)d + 0f;
            return f >= 360 ? 0 : f;
        }

        /// <summary>
        /// This uses the current culture for the decimal separator, while Unity formats with the
        /// invariant culture.
        /// </summary>
        public override string ToString()
        {
            return "(" + x.ToString("F5") + ", " + y.ToString("F5") + ", " + z.ToString("F5") + ", " + w.ToString("F5") + ")";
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

        public static Color red { get { return new Color(1, 0, 0, 1); } }
        public static Color white { get { return new Color(1, 1, 1, 1); } }
        public static Color black { get { return new Color(0, 0, 0, 1); } }
        // Unity's yellow is (1, 0.92, 0.016).
        public static Color yellow { get { return new Color(1, 0.921568632f, 0.0156862754f, 1); } }

        // As Unity: equal when the four channels are closer than 1e-5.
        public static bool operator ==(Color lhs, Color rhs)
        {
            float dr = lhs.r - rhs.r, dg = lhs.g - rhs.g, db = lhs.b - rhs.b, da = lhs.a - rhs.a;
            return dr * dr + dg * dg + db * db + da * da < 9.99999944E-11f;
        }

        public static bool operator !=(Color lhs, Color rhs)
        {
            return !(lhs == rhs);
        }

        public override bool Equals(object other)
        {
            return other is Color c && r.Equals(c.r) && g.Equals(c.g) && b.Equals(c.b) && a.Equals(c.a);
        }

        public override int GetHashCode()
        {
            return HashCode.Combine(r, g, b, a);
        }

        /// <summary>
        /// The channels are written with the current culture, while Unity formats them with the
        /// invariant culture.
        /// </summary>
        public override string ToString()
        {
            return "RGBA(" + r.ToString("F3") + ", " + g.ToString("F3") + ", " + b.ToString("F3") + ", " + a.ToString("F3") + ")";
        }
    }

    public struct Mathf
    {
        public static int Min(int a, int b)
        {
            return a < b ? a : b;
        }

        public static int Max(int a, int b)
        {
            return a > b ? a : b;
        }

        public static float Floor(float f)
        {
            return (float)Math.Floor(f);
        }

        public static float Clamp(float value, float min, float max)
        {
            if (value < min)
            {
                return min;
            }
            if (value > max)
            {
                return max;
            }
            return value;
        }
    }

    // One shared generator for the whole engine.
    public static class Random
    {
        /// <summary>
        /// This is System.Random, not Unity's own generator, so a given seed yields a different
        /// sequence of numbers here than it does in Unity.
        /// </summary>
        static System.Random rng = new System.Random();

        // A run that must repeat itself (a test) seeds the generator.
        public static void InitState(int seed)
        {
            // Seeding here repeats this stub's own sequence from run to run, but the values will
            // not match a Unity run that uses the same seed.
            rng = new System.Random(seed);
        }

        // max excluded; equal bounds give min; reversed bounds give a value in (max, min].
        public static int Range(int minInclusive, int maxExclusive)
        {
            if (minInclusive < maxExclusive)
            {
                return (int)(minInclusive + (long)(rng.NextDouble() * ((long)maxExclusive - minInclusive)));
            }
            if (minInclusive == maxExclusive)
            {
                return minInclusive;
            }
            return (int)(minInclusive - (long)(rng.NextDouble() * ((long)minInclusive - maxExclusive)));
        }

        // Both bounds included.
        public static float Range(float minInclusive, float maxInclusive)
        {
            double t = rng.Next(0, (1 << 24) + 1) / (double)(1 << 24);
            return (float)(minInclusive + (maxInclusive - (double)minInclusive) * t);
        }

        // A point inside the circle of radius 1, spread evenly over its area.
        public static Vector2 insideUnitCircle
        {
            get
            {
                double angle = rng.NextDouble() * 2 * Math.PI;
                double radius = Math.Sqrt(rng.NextDouble());
                return new Vector2((float)(radius * Math.Cos(angle)), (float)(radius * Math.Sin(angle)));
            }
        }
    }
}
