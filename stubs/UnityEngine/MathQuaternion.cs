// Stand-in for the engine's Quaternion: unit rotations (left-handed, Y up, Z forward); Euler angles in
// degrees, applied Z, then X, then Y; eulerAngles read back in 0..360.
using static System.MathF;

namespace UnityEngine;

public struct Quaternion
{
    public float x, y, z, w;

    public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }

    public static Quaternion identity => new Quaternion(0, 0, 0, 1);

    public static Quaternion AngleAxis(float angle, Vector3 axis)
    {
        float h = angle * Mathf.Deg2Rad / 2;
        axis = axis.normalized * Sin(h);
        return new Quaternion(axis.x, axis.y, axis.z, Cos(h));
    }

    public static Quaternion Euler(float x, float y, float z) =>
        AngleAxis(y, Vector3.up) * AngleAxis(x, Vector3.right) * AngleAxis(z, Vector3.forward);

    public static Quaternion Euler(Vector3 euler) => Euler(euler.x, euler.y, euler.z);

    public static Quaternion Inverse(Quaternion q) => new Quaternion(-q.x, -q.y, -q.z, q.w);

    public static Quaternion Lerp(Quaternion a, Quaternion b, float t)
    {
        t = Mathf.Clamp01(t);
        float s = a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w < 0 ? -t : t, u = 1 - t;
        Quaternion r = new Quaternion(a.x * u + b.x * s, a.y * u + b.y * s, a.z * u + b.z * s, a.w * u + b.w * s);
        float m = Sqrt(r.x * r.x + r.y * r.y + r.z * r.z + r.w * r.w);
        return new Quaternion(r.x / m, r.y / m, r.z / m, r.w / m);
    }

    public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion(
        a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
        a.w * b.y + a.y * b.w + a.z * b.x - a.x * b.z,
        a.w * b.z + a.z * b.w + a.x * b.y - a.y * b.x,
        a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);

    public static Vector3 operator *(Quaternion q, Vector3 v)
    {
        Vector3 u = new Vector3(q.x, q.y, q.z), t = Vector3.Cross(u, v) * 2;
        return v + t * q.w + Vector3.Cross(u, t);
    }

    public Vector3 eulerAngles
    {
        get
        {
            float m12 = Mathf.Clamp(2 * (y * z - w * x), -1, 1);
            bool pole = Abs(m12) > 0.9999f;
            return new Vector3(Degrees(Asin(-m12)),
                Degrees(pole ? Atan2(2 * (w * y - x * z), 1 - 2 * (y * y + z * z)) : Atan2(2 * (x * z + w * y), 1 - 2 * (x * x + y * y))),
                pole ? 0 : Degrees(Atan2(2 * (x * y + w * z), 1 - 2 * (x * x + z * z))));
        }
        set { this = Euler(value); }
    }

    static float Degrees(float radians)
    {
        float d = Mathf.Repeat(radians * Mathf.Rad2Deg, 360);
        return d < 360 ? Abs(d) : 0;
    }
}
