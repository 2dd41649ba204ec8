// Stand-in of the engine's value types: vectors, rotations, matrices, rects, colours, bounds, rays,
// Mathf and a seeded Random. Plain math, enough for the scripts of this project.
using System;

namespace UnityEngine
{
	public struct Vector2
	{
		public float x, y;
		public Vector2(float x, float y) { this.x = x; this.y = y; }
		public static Vector2 zero { get { return new Vector2(0, 0); } }
		public float magnitude { get { return Mathf.Sqrt(x * x + y * y); } }
		public static Vector2 operator +(Vector2 a, Vector2 b) { return new Vector2(a.x + b.x, a.y + b.y); }
		public static Vector2 operator -(Vector2 a, Vector2 b) { return new Vector2(a.x - b.x, a.y - b.y); }
		public static Vector2 operator -(Vector2 a) { return new Vector2(-a.x, -a.y); }
		public static Vector2 operator *(Vector2 a, float d) { return new Vector2(a.x * d, a.y * d); }
		public static Vector2 operator *(float d, Vector2 a) { return new Vector2(a.x * d, a.y * d); }
		public static Vector2 operator /(Vector2 a, float d) { return new Vector2(a.x / d, a.y / d); }
		/// <summary>
		/// Components are compared exactly here, unlike Unity, whose Vector2 equality is
		/// approximate like Vector3's below.
		/// </summary>
		public static bool operator ==(Vector2 a, Vector2 b) { return a.x == b.x && a.y == b.y; }
		public static bool operator !=(Vector2 a, Vector2 b) { return !(a == b); }
		public static Vector2 operator +(Vector2 a, Vector3 b) { return new Vector2(a.x + b.x, a.y + b.y); }
		public static Vector2 operator -(Vector2 a, Vector3 b) { return new Vector2(a.x - b.x, a.y - b.y); }
		public static implicit operator Vector2(Vector3 v) { return new Vector2(v.x, v.y); }
		public static implicit operator Vector3(Vector2 v) { return new Vector3(v.x, v.y, 0); }
		public override bool Equals(object o) { return o is Vector2 && this == (Vector2)o; }
		public override int GetHashCode() { return x.GetHashCode() ^ (y.GetHashCode() << 2); }
		public override string ToString() { return string.Format("({0:F1}, {1:F1})", x, y); }
	}

	public struct Vector3
	{
		public float x, y, z;
		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		public Vector3(float x, float y) { this.x = x; this.y = y; this.z = 0; }
		public static Vector3 zero { get { return new Vector3(0, 0, 0); } }
		public static Vector3 one { get { return new Vector3(1, 1, 1); } }
		public static Vector3 up { get { return new Vector3(0, 1, 0); } }
		public static Vector3 down { get { return new Vector3(0, -1, 0); } }
		public static Vector3 left { get { return new Vector3(-1, 0, 0); } }
		public static Vector3 right { get { return new Vector3(1, 0, 0); } }
		public static Vector3 forward { get { return new Vector3(0, 0, 1); } }
		public float magnitude { get { return Mathf.Sqrt(x * x + y * y + z * z); } }
		public float sqrMagnitude { get { return x * x + y * y + z * z; } }
		public Vector3 normalized { get { float m = magnitude; return m > 1e-5f ? this / m : zero; } }
		/// <summary>
		/// Any index other than 0 or 1 reads or writes z in this stub, unlike Unity, which throws
		/// IndexOutOfRangeException for an index outside 0 to 2.
		/// </summary>
		public float this[int i]
		{
			get { return i == 0 ? x : i == 1 ? y : z; }
			set { if (i == 0) x = value; else if (i == 1) y = value; else z = value; }
		}
		public static Vector3 Cross(Vector3 a, Vector3 b) { return new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x); }
		public static Vector3 Scale(Vector3 a, Vector3 b) { return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z); }
		public static Vector3 Min(Vector3 a, Vector3 b) { return new Vector3(Math.Min(a.x, b.x), Math.Min(a.y, b.y), Math.Min(a.z, b.z)); }
		public static Vector3 Max(Vector3 a, Vector3 b) { return new Vector3(Math.Max(a.x, b.x), Math.Max(a.y, b.y), Math.Max(a.z, b.z)); }
		public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
		public static Vector3 operator -(Vector3 a) { return new Vector3(-a.x, -a.y, -a.z); }
		public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
		public static Vector3 operator *(float d, Vector3 a) { return new Vector3(a.x * d, a.y * d, a.z * d); }
		public static Vector3 operator /(Vector3 a, float d) { return new Vector3(a.x / d, a.y / d, a.z / d); }
		public static bool operator ==(Vector3 a, Vector3 b) { return (a - b).sqrMagnitude < 1e-10f; }
		public static bool operator !=(Vector3 a, Vector3 b) { return !(a == b); }
		public override bool Equals(object o) { return o is Vector3 && this == (Vector3)o; }
		public override int GetHashCode() { return x.GetHashCode() ^ (y.GetHashCode() << 2) ^ (z.GetHashCode() >> 2); }
		public override string ToString() { return string.Format("({0:F1}, {1:F1}, {2:F1})", x, y, z); }
	}

	public struct Quaternion
	{
		public float x, y, z, w;
		public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
		public static Quaternion identity { get { return new Quaternion(0, 0, 0, 1); } }
		public static Quaternion AngleAxis(float angle, Vector3 axis)
		{
			Vector3 n = axis.normalized;
			float h = angle * Mathf.Deg2Rad * 0.5f, s = Mathf.Sin(h);
			return new Quaternion(n.x * s, n.y * s, n.z * s, Mathf.Cos(h));
		}
		/// <summary>Rotation about z, then x, then y, in degrees, as the engine applies Euler angles.</summary>
		public static Quaternion Euler(float x, float y, float z)
		{
			return AngleAxis(y, Vector3.up) * AngleAxis(x, Vector3.right) * AngleAxis(z, Vector3.forward);
		}
		public static Quaternion Euler(Vector3 e) { return Euler(e.x, e.y, e.z); }
		/// <summary>The rotation whose forward (z) is the given direction and whose up is as close to up as it can be.</summary>
		public static Quaternion LookRotation(Vector3 forward, Vector3 up)
		{
			// A zero forward leaves f, r and u all zero, so no diagonal test passes and the last
			// branch gives (0, 0, 0.5, 0); Unity instead logs that the viewing vector is zero and
			// returns identity.
			Vector3 f = forward.normalized;
			Vector3 r = Vector3.Cross(up, f).normalized;
			if (r.sqrMagnitude < 1e-8f) r = Vector3.Cross(Vector3.forward, f).normalized;
			Vector3 u = Vector3.Cross(f, r);
			float m00 = r.x, m01 = u.x, m02 = f.x, m10 = r.y, m11 = u.y, m12 = f.y, m20 = r.z, m21 = u.z, m22 = f.z;
			float tr = m00 + m11 + m22;
			if (tr > 0)
			{
				float s = Mathf.Sqrt(tr + 1) * 2;
				return new Quaternion((m21 - m12) / s, (m02 - m20) / s, (m10 - m01) / s, 0.25f * s);
			}
			if (m00 > m11 && m00 > m22)
			{
				float s = Mathf.Sqrt(1 + m00 - m11 - m22) * 2;
				return new Quaternion(0.25f * s, (m01 + m10) / s, (m02 + m20) / s, (m21 - m12) / s);
			}
			if (m11 > m22)
			{
				float s = Mathf.Sqrt(1 + m11 - m00 - m22) * 2;
				return new Quaternion((m01 + m10) / s, 0.25f * s, (m12 + m21) / s, (m02 - m20) / s);
			}
			float t = Mathf.Sqrt(1 + m22 - m00 - m11) * 2;
			return new Quaternion((m02 + m20) / t, (m12 + m21) / t, 0.25f * t, (m10 - m01) / t);
		}
		public static Quaternion LookRotation(Vector3 forward) { return LookRotation(forward, Vector3.up); }
		public static Quaternion Inverse(Quaternion q) { return new Quaternion(-q.x, -q.y, -q.z, q.w); }
		public static Quaternion operator *(Quaternion a, Quaternion b)
		{
			return new Quaternion(
				a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
				a.w * b.y + a.y * b.w + a.z * b.x - a.x * b.z,
				a.w * b.z + a.z * b.w + a.x * b.y - a.y * b.x,
				a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
		}
		public static Vector3 operator *(Quaternion q, Vector3 v)
		{
			Vector3 u = new Vector3(q.x, q.y, q.z);
			Vector3 t = 2f * Vector3.Cross(u, v);
			return v + q.w * t + Vector3.Cross(u, t);
		}
		public override string ToString() { return string.Format("({0:F2}, {1:F2}, {2:F2}, {3:F2})", x, y, z, w); }
	}

	public struct Matrix4x4
	{
		public float m00, m01, m02, m03, m10, m11, m12, m13, m20, m21, m22, m23, m30, m31, m32, m33;
		/// <summary>
		/// Any r * 4 + c outside 0 to 14 falls to the default case and reads or writes m33 here,
		/// unlike Unity, which throws for an invalid matrix index.
		/// </summary>
		public float this[int r, int c]
		{
			get
			{
				switch (r * 4 + c)
				{
					case 0: return m00; case 1: return m01; case 2: return m02; case 3: return m03;
					case 4: return m10; case 5: return m11; case 6: return m12; case 7: return m13;
					case 8: return m20; case 9: return m21; case 10: return m22; case 11: return m23;
					case 12: return m30; case 13: return m31; case 14: return m32; default: return m33;
				}
			}
			set
			{
				switch (r * 4 + c)
				{
					case 0: m00 = value; break; case 1: m01 = value; break; case 2: m02 = value; break; case 3: m03 = value; break;
					case 4: m10 = value; break; case 5: m11 = value; break; case 6: m12 = value; break; case 7: m13 = value; break;
					case 8: m20 = value; break; case 9: m21 = value; break; case 10: m22 = value; break; case 11: m23 = value; break;
					case 12: m30 = value; break; case 13: m31 = value; break; case 14: m32 = value; break; default: m33 = value; break;
				}
			}
		}
		public static Matrix4x4 identity { get { Matrix4x4 m = new Matrix4x4(); m.m00 = m.m11 = m.m22 = m.m33 = 1; return m; } }
		public static Matrix4x4 TRS(Vector3 t, Quaternion q, Vector3 s)
		{
			Matrix4x4 m = identity;
			Vector3 c0 = q * new Vector3(s.x, 0, 0), c1 = q * new Vector3(0, s.y, 0), c2 = q * new Vector3(0, 0, s.z);
			m.m00 = c0.x; m.m10 = c0.y; m.m20 = c0.z;
			m.m01 = c1.x; m.m11 = c1.y; m.m21 = c1.z;
			m.m02 = c2.x; m.m12 = c2.y; m.m22 = c2.z;
			m.m03 = t.x; m.m13 = t.y; m.m23 = t.z;
			return m;
		}
		public static Matrix4x4 Ortho(float left, float right, float bottom, float top, float zNear, float zFar)
		{
			Matrix4x4 m = identity;
			m.m00 = 2 / (right - left); m.m11 = 2 / (top - bottom); m.m22 = -2 / (zFar - zNear);
			m.m03 = -(right + left) / (right - left); m.m13 = -(top + bottom) / (top - bottom); m.m23 = -(zFar + zNear) / (zFar - zNear);
			return m;
		}
		public static Matrix4x4 operator *(Matrix4x4 a, Matrix4x4 b)
		{
			Matrix4x4 m = new Matrix4x4();
			for (int r = 0; r < 4; r++)
				for (int c = 0; c < 4; c++)
					m[r, c] = a[r, 0] * b[0, c] + a[r, 1] * b[1, c] + a[r, 2] * b[2, c] + a[r, 3] * b[3, c];
			return m;
		}
		/// <summary>
		/// The bottom row is ignored and nothing is divided by w in this stub, unlike Unity's
		/// MultiplyPoint, which divides by w for projective matrices.
		/// </summary>
		public Vector3 MultiplyPoint(Vector3 v) { return MultiplyPoint3x4(v); }
		public Vector3 MultiplyPoint3x4(Vector3 v)
		{
			return new Vector3(m00 * v.x + m01 * v.y + m02 * v.z + m03, m10 * v.x + m11 * v.y + m12 * v.z + m13, m20 * v.x + m21 * v.y + m22 * v.z + m23);
		}
		public Vector3 MultiplyVector(Vector3 v)
		{
			return new Vector3(m00 * v.x + m01 * v.y + m02 * v.z, m10 * v.x + m11 * v.y + m12 * v.z, m20 * v.x + m21 * v.y + m22 * v.z);
		}
		/// <summary>Inverse of an affine matrix (rotation, scale and translation).</summary>
		public Matrix4x4 inverse
		{
			get
			{
				float a = m00, b = m01, c = m02, d = m10, e = m11, f = m12, g = m20, h = m21, i = m22;
				float A = e * i - f * h, B = -(d * i - f * g), C = d * h - e * g;
				float det = a * A + b * B + c * C;
				Matrix4x4 m = identity;
				if (Math.Abs(det) < 1e-12f) return m;
				float inv = 1 / det;
				m.m00 = A * inv; m.m01 = -(b * i - c * h) * inv; m.m02 = (b * f - c * e) * inv;
				m.m10 = B * inv; m.m11 = (a * i - c * g) * inv; m.m12 = -(a * f - c * d) * inv;
				m.m20 = C * inv; m.m21 = -(a * h - b * g) * inv; m.m22 = (a * e - b * d) * inv;
				Vector3 t = -m.MultiplyVector(new Vector3(m03, m13, m23));
				m.m03 = t.x; m.m13 = t.y; m.m23 = t.z;
				return m;
			}
		}
	}

	public struct Rect
	{
		public float x, y, width, height;
		public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
		public Rect(Rect source) { x = source.x; y = source.y; width = source.width; height = source.height; }
		public float xMin { get { return x; } set { width += x - value; x = value; } }
		public float yMin { get { return y; } set { height += y - value; y = value; } }
		public float xMax { get { return x + width; } set { width = value - x; } }
		public float yMax { get { return y + height; } set { height = value - y; } }
		public Vector2 center { get { return new Vector2(x + width / 2, y + height / 2); } }
		public bool Contains(Vector2 p) { return p.x >= xMin && p.x < xMax && p.y >= yMin && p.y < yMax; }
		public bool Contains(Vector3 p) { return Contains(new Vector2(p.x, p.y)); }
		public static bool operator ==(Rect a, Rect b) { return a.x == b.x && a.y == b.y && a.width == b.width && a.height == b.height; }
		public static bool operator !=(Rect a, Rect b) { return !(a == b); }
		public override bool Equals(object o) { return o is Rect && this == (Rect)o; }
		public override int GetHashCode() { return x.GetHashCode() ^ y.GetHashCode() * 3 ^ width.GetHashCode() * 7 ^ height.GetHashCode() * 13; }
		public override string ToString() { return string.Format("(x:{0:F1}, y:{1:F1}, width:{2:F1}, height:{3:F1})", x, y, width, height); }
	}

	public struct Color
	{
		public float r, g, b, a;
		public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
		public Color(float r, float g, float b) : this(r, g, b, 1) { }
		public static Color white { get { return new Color(1, 1, 1, 1); } }
		public static Color black { get { return new Color(0, 0, 0, 1); } }
		public static Color green { get { return new Color(0, 1, 0, 1); } }
		public static Color magenta { get { return new Color(1, 0, 1, 1); } }
		public static Color gray { get { return new Color(0.5f, 0.5f, 0.5f, 1); } }
		public static Color Lerp(Color a, Color b, float t)
		{
			t = Mathf.Clamp01(t);
			return new Color(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t);
		}
		public static bool operator ==(Color x, Color y) { return x.r == y.r && x.g == y.g && x.b == y.b && x.a == y.a; }
		public static bool operator !=(Color x, Color y) { return !(x == y); }
		public override bool Equals(object o) { return o is Color && this == (Color)o; }
		public override int GetHashCode() { return r.GetHashCode() ^ g.GetHashCode() * 3 ^ b.GetHashCode() * 7 ^ a.GetHashCode() * 13; }
		public override string ToString() { return string.Format("RGBA({0:F3}, {1:F3}, {2:F3}, {3:F3})", r, g, b, a); }
	}

	public struct Bounds
	{
		public Vector3 center, extents;
		public Bounds(Vector3 center, Vector3 size) { this.center = center; extents = size * 0.5f; }
		public Vector3 size { get { return extents * 2; } set { extents = value * 0.5f; } }
		public Vector3 min { get { return center - extents; } }
		public Vector3 max { get { return center + extents; } }
		public void Encapsulate(Vector3 p)
		{
			Vector3 lo = Vector3.Min(min, p), hi = Vector3.Max(max, p);
			center = (lo + hi) * 0.5f; extents = (hi - lo) * 0.5f;
		}
		/// <summary>Distance along the ray to the box (slab test), or false when the ray misses.</summary>
		public bool IntersectRay(Ray ray, out float distance)
		{
			float tMin = 0, tMax = float.PositiveInfinity;
			for (int i = 0; i < 3; i++)
			{
				float o = ray.origin[i], d = ray.direction[i], lo = min[i], hi = max[i];
				if (Math.Abs(d) < 1e-8f)
				{
					if (o < lo || o > hi) { distance = 0; return false; }
					continue;
				}
				float t1 = (lo - o) / d, t2 = (hi - o) / d;
				if (t1 > t2) { float t = t1; t1 = t2; t2 = t; }
				tMin = Math.Max(tMin, t1); tMax = Math.Min(tMax, t2);
				if (tMin > tMax) { distance = 0; return false; }
			}
			distance = tMin;
			return true;
		}
		public override string ToString() { return string.Format("Center: {0}, Extents: {1}", center, extents); }
	}

	public struct Ray
	{
		public Vector3 origin, direction;
		public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
		public Vector3 GetPoint(float d) { return origin + direction * d; }
	}

	public struct RaycastHit
	{
		public Vector3 point;
		public float distance;
		public Collider collider;
		public Transform transform { get { return collider != null ? collider.transform : null; } }
	}

	public static class Mathf
	{
		public const float PI = (float)Math.PI;
		public const float Deg2Rad = PI / 180f;
		public const float Rad2Deg = 180f / PI;
		public static float Sqrt(float f) { return (float)Math.Sqrt(f); }
		public static float Sin(float f) { return (float)Math.Sin(f); }
		public static float Cos(float f) { return (float)Math.Cos(f); }
		public static float Abs(float f) { return Math.Abs(f); }
		public static int Abs(int f) { return Math.Abs(f); }
		public static float Min(float a, float b) { return a < b ? a : b; }
		public static int Min(int a, int b) { return a < b ? a : b; }
		public static float Max(float a, float b) { return a > b ? a : b; }
		public static int Max(int a, int b) { return a > b ? a : b; }
		public static float Floor(float f) { return (float)Math.Floor(f); }
		public static float Ceil(float f) { return (float)Math.Ceiling(f); }
		public static float Round(float f) { return (float)Math.Round(f); }
		public static int FloorToInt(float f) { return (int)Math.Floor(f); }
		public static int RoundToInt(float f) { return (int)Math.Round(f); }
		public static float Clamp(float v, float min, float max) { return v < min ? min : v > max ? max : v; }
		public static int Clamp(int v, int min, int max) { return v < min ? min : v > max ? max : v; }
		public static float Clamp01(float v) { return Clamp(v, 0, 1); }
		public static float Lerp(float a, float b, float t) { return a + (b - a) * Clamp01(t); }
	}

	/// <summary>Seeded, so that a run can be repeated; each new scene starts from the same seed.</summary>
	public static class Random
	{
		static System.Random s_Random = new System.Random(12345);
		/// <summary>
		/// Only a setter is given here, unlike Unity's Random.seed, which can also be read.
		/// </summary>
		public static int seed { set { s_Random = new System.Random(value); } }
		/// <summary>max is excluded.</summary>
		public static int Range(int min, int max) { return max <= min ? min : s_Random.Next(min, max); }
		/// <summary>
		/// NextDouble stays below 1, so max is never returned in this stub, unlike Unity, whose
		/// float Range includes max.
		/// </summary>
		public static float Range(float min, float max) { return min + (float)s_Random.NextDouble() * (max - min); }
		/// <summary>
		/// Never returns 1 in this stub, unlike Unity's Random.value, which includes 1.
		/// </summary>
		public static float value { get { return (float)s_Random.NextDouble(); } }
	}
}
