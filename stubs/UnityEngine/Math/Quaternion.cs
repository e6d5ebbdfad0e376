// Stand-in for Unity's UnityEngine.Quaternion (engine stand-in, real math; left-handed, Euler order Z, X, Y).
using System;
using System.Globalization;

namespace UnityEngine
{
    [Serializable]
    public struct Quaternion : IEquatable<Quaternion>
    {
        public const float kEpsilon = 0.000001F;
        public float x, y, z, w;

        public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }

        public static Quaternion identity { get { return new Quaternion(0F, 0F, 0F, 1F); } }

        /// <summary>
        /// Read-only in this stub, unlike Unity, where assigning eulerAngles rebuilds the rotation.
        /// </summary>
        public Vector3 eulerAngles
        {
            get
            {
                Quaternion q = Normalize(this);
                double x = q.x, y = q.y, z = q.z, w = q.w;
                double m12 = 2.0 * (y * z - w * x), m10 = 2.0 * (x * y + w * z), m11 = 1.0 - 2.0 * (x * x + z * z);
                double cosX = Math.Sqrt(m10 * m10 + m11 * m11), ex, ey, ez;
                ex = Math.Atan2(-m12, cosX);
                if (cosX > 1e-6)
                {
                    ey = Math.Atan2(2.0 * (x * z + w * y), 1.0 - 2.0 * (x * x + y * y));
                    ez = Math.Atan2(m10, m11);
                }
                else
                {
                    ey = Math.Atan2(-2.0 * (x * z - w * y), 1.0 - 2.0 * (y * y + z * z));
                    ez = 0.0;
                }
                return new Vector3(MakePositive((float)(ex * Mathf.Rad2Deg)), MakePositive((float)(ey * Mathf.Rad2Deg)), MakePositive((float)(ez * Mathf.Rad2Deg)));
            }
        }

        static float MakePositive(float a)
        {
            const float negativeFlip = -0.0001F * Mathf.Rad2Deg;
            if (a < negativeFlip) a += 360F;
            else if (a > 360F + negativeFlip) a -= 360F;
            return a == 0F ? 0F : a;
        }

        public static Quaternion Normalize(Quaternion q)
        {
            float mag = (float)Math.Sqrt(Dot(q, q));
            if (mag < Mathf.Epsilon) return identity;
            return new Quaternion(q.x / mag, q.y / mag, q.z / mag, q.w / mag);
        }

        public static Quaternion Euler(float x, float y, float z)
        {
            float hx = x * Mathf.Deg2Rad * 0.5F, hy = y * Mathf.Deg2Rad * 0.5F, hz = z * Mathf.Deg2Rad * 0.5F;
            float sx = (float)Math.Sin(hx), cx = (float)Math.Cos(hx);
            float sy = (float)Math.Sin(hy), cy = (float)Math.Cos(hy);
            float sz = (float)Math.Sin(hz), cz = (float)Math.Cos(hz);
            return new Quaternion(
                cy * sx * cz + sy * cx * sz,
                sy * cx * cz - cy * sx * sz,
                cy * cx * sz - sy * sx * cz,
                cy * cx * cz + sy * sx * sz);
        }
        public static Quaternion Euler(Vector3 euler) { return Euler(euler.x, euler.y, euler.z); }

        public static Quaternion AngleAxis(float angle, Vector3 axis)
        {
            float mag = axis.magnitude;
            if (mag < Vector3.kEpsilon) return identity;
            float h = angle * Mathf.Deg2Rad * 0.5F;
            Vector3 v = axis / mag * (float)Math.Sin(h);
            return new Quaternion(v.x, v.y, v.z, (float)Math.Cos(h));
        }

        public static Quaternion LookRotation(Vector3 forward) { return LookRotation(forward, Vector3.up); }
        public static Quaternion LookRotation(Vector3 forward, Vector3 upwards)
        {
            float fm = forward.magnitude;
            // Unity also logs a message when the viewing vector is zero, while this stub returns
            // identity silently.
            if (fm < Vector3.kEpsilon) return identity;
            Vector3 f = forward / fm;
            Vector3 r = Vector3.Cross(upwards, f);
            float rm = r.magnitude;
            if (rm < Vector3.kEpsilon) return FromToRotation(Vector3.forward, f);
            r /= rm;
            return FromBasis(r, Vector3.Cross(f, r), f);
        }

        internal static Quaternion FromBasis(Vector3 r, Vector3 u, Vector3 f)
        {
            float m00 = r.x, m01 = u.x, m02 = f.x, m10 = r.y, m11 = u.y, m12 = f.y, m20 = r.z, m21 = u.z, m22 = f.z;
            float trace = m00 + m11 + m22;
            Quaternion q;
            if (trace > 0F)
            {
                float s = (float)Math.Sqrt(trace + 1F) * 2F;
                q = new Quaternion((m21 - m12) / s, (m02 - m20) / s, (m10 - m01) / s, 0.25F * s);
            }
            else if (m00 > m11 && m00 > m22)
            {
                float s = (float)Math.Sqrt(1F + m00 - m11 - m22) * 2F;
                q = new Quaternion(0.25F * s, (m01 + m10) / s, (m02 + m20) / s, (m21 - m12) / s);
            }
            else if (m11 > m22)
            {
                float s = (float)Math.Sqrt(1F + m11 - m00 - m22) * 2F;
                q = new Quaternion((m01 + m10) / s, 0.25F * s, (m12 + m21) / s, (m02 - m20) / s);
            }
            else
            {
                float s = (float)Math.Sqrt(1F + m22 - m00 - m11) * 2F;
                q = new Quaternion((m02 + m20) / s, (m12 + m21) / s, 0.25F * s, (m10 - m01) / s);
            }
            return Normalize(q);
        }

        public static Quaternion FromToRotation(Vector3 fromDirection, Vector3 toDirection)
        {
            float fm = fromDirection.magnitude, tm = toDirection.magnitude;
            if (fm < Vector3.kEpsilon || tm < Vector3.kEpsilon) return identity;
            Vector3 a = fromDirection / fm, b = toDirection / tm;
            float dot = Vector3.Dot(a, b);
            if (dot > 1F - kEpsilon) return identity;
            if (dot < -1F + kEpsilon)
            {
                Vector3 axis = Vector3.Cross(Vector3.right, a);
                if (axis.sqrMagnitude < 1e-6F) axis = Vector3.Cross(Vector3.up, a);
                axis.Normalize();
                return new Quaternion(axis.x, axis.y, axis.z, 0F);
            }
            Vector3 c = Vector3.Cross(a, b);
            float s = (float)Math.Sqrt((1F + dot) * 2F);
            return Normalize(new Quaternion(c.x / s, c.y / s, c.z / s, s * 0.5F));
        }

        public static Quaternion Inverse(Quaternion q)
        {
            float sq = Dot(q, q);
            if (sq < Mathf.Epsilon) return identity;
            return new Quaternion(-q.x / sq, -q.y / sq, -q.z / sq, q.w / sq);
        }

        public static float Dot(Quaternion a, Quaternion b) { return a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w; }

        public static Quaternion Lerp(Quaternion a, Quaternion b, float t) { return LerpUnclamped(a, b, Mathf.Clamp01(t)); }
        public static Quaternion LerpUnclamped(Quaternion a, Quaternion b, float t)
        {
            if (Dot(a, b) < 0F) b = new Quaternion(-b.x, -b.y, -b.z, -b.w);
            return Normalize(new Quaternion(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t, a.z + (b.z - a.z) * t, a.w + (b.w - a.w) * t));
        }

        public static Quaternion operator *(Quaternion lhs, Quaternion rhs)
        {
            return new Quaternion(
                lhs.w * rhs.x + lhs.x * rhs.w + lhs.y * rhs.z - lhs.z * rhs.y,
                lhs.w * rhs.y + lhs.y * rhs.w + lhs.z * rhs.x - lhs.x * rhs.z,
                lhs.w * rhs.z + lhs.z * rhs.w + lhs.x * rhs.y - lhs.y * rhs.x,
                lhs.w * rhs.w - lhs.x * rhs.x - lhs.y * rhs.y - lhs.z * rhs.z);
        }

        public static Vector3 operator *(Quaternion rotation, Vector3 point)
        {
            float x = rotation.x * 2F, y = rotation.y * 2F, z = rotation.z * 2F;
            float xx = rotation.x * x, yy = rotation.y * y, zz = rotation.z * z;
            float xy = rotation.x * y, xz = rotation.x * z, yz = rotation.y * z;
            float wx = rotation.w * x, wy = rotation.w * y, wz = rotation.w * z;
            return new Vector3(
                (1F - (yy + zz)) * point.x + (xy - wz) * point.y + (xz + wy) * point.z,
                (xy + wz) * point.x + (1F - (xx + zz)) * point.y + (yz - wx) * point.z,
                (xz - wy) * point.x + (yz + wx) * point.y + (1F - (xx + yy)) * point.z);
        }

        /// <summary>
        /// No == or != is defined here, whereas Unity defines them approximately, as a dot product
        /// above 1 minus kEpsilon. Equals, as in Unity, compares the four fields exactly.
        /// </summary>
        public override bool Equals(object other) { return other is Quaternion q && Equals(q); }
        public bool Equals(Quaternion other) { return x == other.x && y == other.y && z == other.z && w == other.w; }
        public override int GetHashCode() { return x.GetHashCode() ^ (y.GetHashCode() << 2) ^ (z.GetHashCode() >> 2) ^ (w.GetHashCode() >> 1); }
        public override string ToString() { return ToString("F1"); }
        public string ToString(string format) { return string.Format("({0}, {1}, {2}, {3})", x.ToString(format, CultureInfo.InvariantCulture), y.ToString(format, CultureInfo.InvariantCulture), z.ToString(format, CultureInfo.InvariantCulture), w.ToString(format, CultureInfo.InvariantCulture)); }
    }
}
