// Stand-in for UnityEngine's math types (Vector2, Vector3, Quaternion, Mathf, Random, Ray, Plane,
// Color, LayerMask): the members the game calls, with System.Numerics doing the rotations.
using N = System.Numerics;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
        public float magnitude => Mathf.Sqrt(x * x + y * y);
        public static Vector2 operator -(Vector2 a, Vector2 b) => new Vector2(a.x - b.x, a.y - b.y);
        public static Vector2 operator /(Vector2 a, float d) => new Vector2(a.x / d, a.y / d);
        public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 zero => new Vector3(0, 0, 0);
        public static Vector3 up => new Vector3(0, 1, 0);
        public static Vector3 forward => new Vector3(0, 0, 1);
        public static Vector3 right => new Vector3(1, 0, 0);
        /// <summary>
        /// Any index other than 0 or 1 gives z, unlike Unity, which throws for an index outside 0
        /// to 2.
        /// </summary>
        public float this[int i] => i == 0 ? x : i == 1 ? y : z;
        public float magnitude => Mathf.Sqrt(x * x + y * y + z * z);
        public Vector3 normalized => magnitude > 1e-5f ? this / magnitude : zero;
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
        public static Vector3 operator *(float d, Vector3 a) => a * d;
        public static Vector3 operator /(Vector3 a, float d) => new Vector3(a.x / d, a.y / d, a.z / d);
        public static float Distance(Vector3 a, Vector3 b) => (a - b).magnitude;
        public static float Dot(Vector3 a, Vector3 b) => a.x * b.x + a.y * b.y + a.z * b.z;
        public static Vector3 Cross(Vector3 a, Vector3 b) => new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
        public static Vector3 Lerp(Vector3 a, Vector3 b, float t) => a + (b - a) * Mathf.Clamp01(t);

        public static Vector3 MoveTowards(Vector3 current, Vector3 target, float maxDistanceDelta)
        {
            Vector3 delta = target - current;
            float dist = delta.magnitude;
            return dist <= maxDistanceDelta || dist == 0 ? target : current + delta / dist * maxDistanceDelta;
        }

        public override string ToString() => string.Format(System.Globalization.CultureInfo.InvariantCulture, "({0:0.0}, {1:0.0}, {2:0.0})", x, y, z);
        internal N.Vector3 N => new N.Vector3(x, y, z);
    }

    public struct Quaternion
    {
        public float x, y, z, w;
        public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
        static Quaternion From(N.Quaternion q) => new Quaternion(q.X, q.Y, q.Z, q.W);
        N.Quaternion Q => new N.Quaternion(x, y, z, w);
        public static Quaternion identity => new Quaternion(0, 0, 0, 1);

        static N.Quaternion Axis(float x, float y, float z, float degrees) => N.Quaternion.CreateFromAxisAngle(new N.Vector3(x, y, z), degrees * Mathf.Deg2Rad);

        /// Unity's order: z first, then x, then y.
        public static Quaternion Euler(float x, float y, float z) => From(Axis(0, 1, 0, y) * Axis(1, 0, 0, x) * Axis(0, 0, 1, z));

        /// Turns forward onto the direction; the ground is flat, so up is taken as world up.
        public static Quaternion LookRotation(Vector3 forward)
        {
            Vector3 f = forward.normalized;
            return Euler(-Mathf.Asin(f.y) * Mathf.Rad2Deg, Mathf.Atan2(f.x, f.z) * Mathf.Rad2Deg, 0);
        }

        public static Quaternion Inverse(Quaternion q) => From(N.Quaternion.Inverse(q.Q));
        public static Quaternion operator *(Quaternion a, Quaternion b) => From(a.Q * b.Q);
        public static Vector3 operator *(Quaternion q, Vector3 v) { var r = N.Vector3.Transform(v.N, q.Q); return new Vector3(r.X, r.Y, r.Z); }
    }

    public static class Mathf
    {
        public const float Infinity = float.PositiveInfinity;
        public const float Deg2Rad = System.MathF.PI / 180f;
        public const float Rad2Deg = 180f / System.MathF.PI;
        public static float Sqrt(float f) => System.MathF.Sqrt(f);
        /// <summary>
        /// Clamps its argument to the range -1 to 1, unlike Unity's Asin, which gives NaN outside
        /// that range.
        /// </summary>
        public static float Asin(float f) => System.MathF.Asin(System.Math.Clamp(f, -1f, 1f));
        public static float Atan2(float y, float x) => System.MathF.Atan2(y, x);
        public static float Tan(float f) => System.MathF.Tan(f);
        public static float Min(float a, float b) => System.MathF.Min(a, b);
        public static float Max(float a, float b) => System.MathF.Max(a, b);
        public static float Clamp01(float f) => System.Math.Clamp(f, 0f, 1f);
        public static float MoveTowards(float current, float target, float maxDelta) =>
            System.MathF.Abs(target - current) <= maxDelta ? target : current + System.MathF.Sign(target - current) * maxDelta;
    }

    public static class Random
    {
        /// An int from min up to max, max left out.
        public static int Range(int min, int max) => System.Random.Shared.Next(min, max);
    }

    public struct Ray
    {
        public Vector3 origin, direction;
        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
        public Vector3 GetPoint(float distance) => origin + direction * distance;
    }

    public struct Plane
    {
        Vector3 normal;
        float distance;

        public Plane(Vector3 a, Vector3 b, Vector3 c)
        {
            normal = Vector3.Cross(b - a, c - a).normalized;
            distance = -Vector3.Dot(normal, a);
        }

        /// True when the ray meets the plane in front of its origin; enter is how far along it.
        public bool Raycast(Ray ray, out float enter)
        {
            float along = Vector3.Dot(ray.direction, normal);
            enter = 0;
            if (System.MathF.Abs(along) < 1e-6f)
                return false;
            enter = (-Vector3.Dot(ray.origin, normal) - distance) / along;
            return enter > 0;
        }
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a = 1) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public static Color white => new Color(1, 1, 1);
        public static Color gray => new Color(0.5f, 0.5f, 0.5f);
    }

    public struct LayerMask
    {
        public int value;
        /// <summary>
        /// Only int to LayerMask converts here; Unity also converts a LayerMask back to int.
        /// </summary>
        public static implicit operator LayerMask(int value) => new LayerMask { value = value };
    }
}
