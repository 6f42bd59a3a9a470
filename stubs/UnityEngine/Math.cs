// Stand-in for the Unity engine's math types (Vector2/3/4, Quaternion, Mathf, Color, Random, Rect):
// plain value types, not Unity.
using System;

namespace UnityEngine
{
	public struct Vector2
	{
		public float x, y;
		public Vector2(float a_X, float a_Y) { x = a_X; y = a_Y; }
		public static Vector2 zero { get { return new Vector2(0, 0); } }
		public static Vector2 one { get { return new Vector2(1, 1); } }
		public float magnitude { get { return Mathf.Sqrt(x * x + y * y); } }
		public float sqrMagnitude { get { return x * x + y * y; } }
		public Vector2 normalized { get { float l_M = magnitude; return l_M > 1e-5f ? this / l_M : zero; } }
		public static float Distance(Vector2 a, Vector2 b) { return (a - b).magnitude; }
		public static float Dot(Vector2 a, Vector2 b) { return a.x * b.x + a.y * b.y; }
		public static Vector2 Lerp(Vector2 a, Vector2 b, float t) { t = Mathf.Clamp01(t); return a + (b - a) * t; }
		public static Vector2 operator +(Vector2 a, Vector2 b) { return new Vector2(a.x + b.x, a.y + b.y); }
		public static Vector2 operator -(Vector2 a, Vector2 b) { return new Vector2(a.x - b.x, a.y - b.y); }
		public static Vector2 operator -(Vector2 a) { return new Vector2(-a.x, -a.y); }
		public static Vector2 operator *(Vector2 a, float d) { return new Vector2(a.x * d, a.y * d); }
		public static Vector2 operator *(float d, Vector2 a) { return a * d; }
		public static Vector2 operator /(Vector2 a, float d) { return new Vector2(a.x / d, a.y / d); }
		public static bool operator ==(Vector2 a, Vector2 b) { return (a - b).sqrMagnitude < 1e-10f; }
		public static bool operator !=(Vector2 a, Vector2 b) { return !(a == b); }
		public static implicit operator Vector3(Vector2 v) { return new Vector3(v.x, v.y, 0); }
		public static implicit operator Vector2(Vector3 v) { return new Vector2(v.x, v.y); }
		/// <summary>
		/// Unity's Equals compares the components exactly; here it goes through the tolerant ==, so
		/// two vectors a hair apart count as equal.
		/// </summary>
		public override bool Equals(object o) { return o is Vector2 && this == (Vector2)o; }
		public override int GetHashCode() { return x.GetHashCode() ^ (y.GetHashCode() << 2); }
		public override string ToString() { return string.Format("({0:F1}, {1:F1})", x, y); }
	}

	public struct Vector3
	{
		public float x, y, z;
		public Vector3(float a_X, float a_Y, float a_Z) { x = a_X; y = a_Y; z = a_Z; }
		public Vector3(float a_X, float a_Y) { x = a_X; y = a_Y; z = 0; }
		public static Vector3 zero { get { return new Vector3(0, 0, 0); } }
		public static Vector3 one { get { return new Vector3(1, 1, 1); } }
		public static Vector3 up { get { return new Vector3(0, 1, 0); } }
		public static Vector3 down { get { return new Vector3(0, -1, 0); } }
		public static Vector3 right { get { return new Vector3(1, 0, 0); } }
		public static Vector3 left { get { return new Vector3(-1, 0, 0); } }
		public static Vector3 forward { get { return new Vector3(0, 0, 1); } }
		public static Vector3 back { get { return new Vector3(0, 0, -1); } }
		public float this[int i]
		{
			// Any index other than 0 or 1 reads or writes z, so 3 or -1 gives z here; Unity throws
			// IndexOutOfRangeException for an index outside 0 to 2.
			get { return i == 0 ? x : i == 1 ? y : z; }
			set { if (i == 0) x = value; else if (i == 1) y = value; else z = value; }
		}
		public float magnitude { get { return Mathf.Sqrt(x * x + y * y + z * z); } }
		public float sqrMagnitude { get { return x * x + y * y + z * z; } }
		public Vector3 normalized { get { float l_M = magnitude; return l_M > 1e-5f ? this / l_M : zero; } }
		public void Normalize() { this = normalized; }
		public static float Distance(Vector3 a, Vector3 b) { return (a - b).magnitude; }
		public static float Dot(Vector3 a, Vector3 b) { return a.x * b.x + a.y * b.y + a.z * b.z; }
		public static Vector3 Cross(Vector3 a, Vector3 b) { return new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x); }
		public static Vector3 Scale(Vector3 a, Vector3 b) { return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z); }
		public static Vector3 Lerp(Vector3 a, Vector3 b, float t) { t = Mathf.Clamp01(t); return a + (b - a) * t; }
		public static Vector3 MoveTowards(Vector3 a, Vector3 b, float d)
		{
			Vector3 l_Delta = b - a;
			float l_M = l_Delta.magnitude;
			return l_M <= d || l_M == 0f ? b : a + l_Delta / l_M * d;
		}
		public static float Angle(Vector3 a, Vector3 b)
		{
			float l_D = Mathf.Sqrt(a.sqrMagnitude * b.sqrMagnitude);
			return l_D < 1e-15f ? 0f : Mathf.Acos(Mathf.Clamp(Dot(a, b) / l_D, -1f, 1f)) * Mathf.Rad2Deg;
		}
		public static Vector3 Max(Vector3 a, Vector3 b) { return new Vector3(Mathf.Max(a.x, b.x), Mathf.Max(a.y, b.y), Mathf.Max(a.z, b.z)); }
		public static Vector3 Min(Vector3 a, Vector3 b) { return new Vector3(Mathf.Min(a.x, b.x), Mathf.Min(a.y, b.y), Mathf.Min(a.z, b.z)); }
		public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
		public static Vector3 operator -(Vector3 a) { return new Vector3(-a.x, -a.y, -a.z); }
		public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
		public static Vector3 operator *(float d, Vector3 a) { return a * d; }
		public static Vector3 operator /(Vector3 a, float d) { return new Vector3(a.x / d, a.y / d, a.z / d); }
		public static bool operator ==(Vector3 a, Vector3 b) { return (a - b).sqrMagnitude < 1e-10f; }
		public static bool operator !=(Vector3 a, Vector3 b) { return !(a == b); }
		/// <summary>
		/// Tolerant here as in Vector2, where Unity's Equals is exact.
		/// </summary>
		public override bool Equals(object o) { return o is Vector3 && this == (Vector3)o; }
		public override int GetHashCode() { return x.GetHashCode() ^ (y.GetHashCode() << 2) ^ (z.GetHashCode() >> 2); }
		public override string ToString() { return string.Format("({0:F1}, {1:F1}, {2:F1})", x, y, z); }
	}

	public struct Vector4
	{
		public float x, y, z, w;
		public Vector4(float a_X, float a_Y, float a_Z, float a_W) { x = a_X; y = a_Y; z = a_Z; w = a_W; }
		public static Vector4 zero { get { return new Vector4(0, 0, 0, 0); } }
		public static implicit operator Vector4(Vector3 v) { return new Vector4(v.x, v.y, v.z, 0); }
		public static implicit operator Vector3(Vector4 v) { return new Vector3(v.x, v.y, v.z); }
		public static Vector4 operator +(Vector4 a, Vector4 b) { return new Vector4(a.x + b.x, a.y + b.y, a.z + b.z, a.w + b.w); }
		public static Vector4 operator -(Vector4 a, Vector4 b) { return new Vector4(a.x - b.x, a.y - b.y, a.z - b.z, a.w - b.w); }
		public static Vector4 operator *(Vector4 a, float d) { return new Vector4(a.x * d, a.y * d, a.z * d, a.w * d); }
		public override string ToString() { return string.Format("({0:F1}, {1:F1}, {2:F1}, {3:F1})", x, y, z, w); }
	}

	public struct Quaternion
	{
		public float x, y, z, w;
		public Quaternion(float a_X, float a_Y, float a_Z, float a_W) { x = a_X; y = a_Y; z = a_Z; w = a_W; }
		public static Quaternion identity { get { return new Quaternion(0, 0, 0, 1); } }

		public static Quaternion AngleAxis(float a_Angle, Vector3 a_Axis)
		{
			Vector3 l_Axis = a_Axis.normalized;
			float l_Half = a_Angle * Mathf.Deg2Rad * 0.5f, l_S = Mathf.Sin(l_Half);
			return new Quaternion(l_Axis.x * l_S, l_Axis.y * l_S, l_Axis.z * l_S, Mathf.Cos(l_Half));
		}

		// Unity's order: z, then x, then y.
		public static Quaternion Euler(float a_X, float a_Y, float a_Z)
		{
			return AngleAxis(a_Y, Vector3.up) * AngleAxis(a_X, Vector3.right) * AngleAxis(a_Z, Vector3.forward);
		}

		public static Quaternion Euler(Vector3 a_Euler) { return Euler(a_Euler.x, a_Euler.y, a_Euler.z); }

		public Vector3 eulerAngles
		{
			get
			{
				float l_SinX = 2f * (w * x - y * z);
				float l_X = Mathf.Abs(l_SinX) >= 1f ? Mathf.Sign(l_SinX) * 90f : Mathf.Asin(l_SinX) * Mathf.Rad2Deg;
				float l_Y = Mathf.Atan2(2f * (w * y + x * z), 1f - 2f * (x * x + y * y)) * Mathf.Rad2Deg;
				float l_Z = Mathf.Atan2(2f * (w * z + x * y), 1f - 2f * (x * x + z * z)) * Mathf.Rad2Deg;
				return new Vector3(Mathf.Repeat(l_X, 360f), Mathf.Repeat(l_Y, 360f), Mathf.Repeat(l_Z, 360f));
			}
			set { this = Euler(value); }
		}

		public static Quaternion Inverse(Quaternion q) { return new Quaternion(-q.x, -q.y, -q.z, q.w); }

		public static float Dot(Quaternion a, Quaternion b) { return a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w; }

		public static float Angle(Quaternion a, Quaternion b)
		{
			return Mathf.Acos(Mathf.Min(Mathf.Abs(Dot(a, b)), 1f)) * 2f * Mathf.Rad2Deg;
		}

		public static Quaternion LookRotation(Vector3 a_Forward) { return LookRotation(a_Forward, Vector3.up); }

		public static Quaternion LookRotation(Vector3 a_Forward, Vector3 a_Up)
		{
			Vector3 l_F = a_Forward.normalized;
			// A zero forward vector gives identity with nothing logged; Unity logs a message when
			// the viewing vector is zero.
			if (l_F == Vector3.zero) return identity;
			Vector3 l_R = Vector3.Cross(a_Up, l_F).normalized;
			if (l_R == Vector3.zero) l_R = Vector3.right;
			Vector3 l_U = Vector3.Cross(l_F, l_R);
			float l_Trace = l_R.x + l_U.y + l_F.z;
			Quaternion q;
			if (l_Trace > 0f)
			{
				float s = Mathf.Sqrt(l_Trace + 1f) * 2f;
				q = new Quaternion((l_U.z - l_F.y) / s, (l_F.x - l_R.z) / s, (l_R.y - l_U.x) / s, 0.25f * s);
			}
			else if (l_R.x > l_U.y && l_R.x > l_F.z)
			{
				float s = Mathf.Sqrt(1f + l_R.x - l_U.y - l_F.z) * 2f;
				q = new Quaternion(0.25f * s, (l_U.x + l_R.y) / s, (l_F.x + l_R.z) / s, (l_U.z - l_F.y) / s);
			}
			else if (l_U.y > l_F.z)
			{
				float s = Mathf.Sqrt(1f + l_U.y - l_R.x - l_F.z) * 2f;
				q = new Quaternion((l_U.x + l_R.y) / s, 0.25f * s, (l_F.y + l_U.z) / s, (l_F.x - l_R.z) / s);
			}
			else
			{
				float s = Mathf.Sqrt(1f + l_F.z - l_R.x - l_U.y) * 2f;
				q = new Quaternion((l_F.x + l_R.z) / s, (l_F.y + l_U.z) / s, 0.25f * s, (l_R.y - l_U.x) / s);
			}
			return q;
		}

		public static Quaternion Slerp(Quaternion a, Quaternion b, float t)
		{
			t = Mathf.Clamp01(t);
			float l_Dot = Dot(a, b);
			if (l_Dot < 0f) { b = new Quaternion(-b.x, -b.y, -b.z, -b.w); l_Dot = -l_Dot; }
			if (l_Dot > 0.9995f) return Lerp(a, b, t);
			float l_Theta = Mathf.Acos(l_Dot), l_Sin = Mathf.Sin(l_Theta);
			float l_A = Mathf.Sin((1f - t) * l_Theta) / l_Sin, l_B = Mathf.Sin(t * l_Theta) / l_Sin;
			return new Quaternion(a.x * l_A + b.x * l_B, a.y * l_A + b.y * l_B, a.z * l_A + b.z * l_B, a.w * l_A + b.w * l_B);
		}

		public static Quaternion Lerp(Quaternion a, Quaternion b, float t)
		{
			t = Mathf.Clamp01(t);
			if (Dot(a, b) < 0f) b = new Quaternion(-b.x, -b.y, -b.z, -b.w);
			Quaternion q = new Quaternion(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t, a.z + (b.z - a.z) * t, a.w + (b.w - a.w) * t);
			float l_M = Mathf.Sqrt(Dot(q, q));
			return new Quaternion(q.x / l_M, q.y / l_M, q.z / l_M, q.w / l_M);
		}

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
			Vector3 l_U = new Vector3(q.x, q.y, q.z);
			Vector3 l_T = 2f * Vector3.Cross(l_U, v);
			return v + q.w * l_T + Vector3.Cross(l_U, l_T);
		}

		public static bool operator ==(Quaternion a, Quaternion b) { return Dot(a, b) > 0.999999f; }
		public static bool operator !=(Quaternion a, Quaternion b) { return !(a == b); }
		public override bool Equals(object o) { return o is Quaternion && this == (Quaternion)o; }
		public override int GetHashCode() { return x.GetHashCode() ^ y.GetHashCode() ^ z.GetHashCode() ^ w.GetHashCode(); }
		public override string ToString() { return string.Format("({0:F1}, {1:F1}, {2:F1}, {3:F1})", x, y, z, w); }
	}

	public struct Rect
	{
		public float x, y, width, height;
		public Rect(float a_X, float a_Y, float a_Width, float a_Height) { x = a_X; y = a_Y; width = a_Width; height = a_Height; }
		public bool Contains(Vector2 p) { return p.x >= x && p.x < x + width && p.y >= y && p.y < y + height; }
	}

	public struct Color
	{
		public float r, g, b, a;
		public Color(float a_R, float a_G, float a_B, float a_A) { r = a_R; g = a_G; b = a_B; a = a_A; }
		public Color(float a_R, float a_G, float a_B) : this(a_R, a_G, a_B, 1f) { }
		public static Color white { get { return new Color(1, 1, 1, 1); } }
		public static Color black { get { return new Color(0, 0, 0, 1); } }
		public static Color red { get { return new Color(1, 0, 0, 1); } }
		public static Color green { get { return new Color(0, 1, 0, 1); } }
		public static Color blue { get { return new Color(0, 0, 1, 1); } }
		public static Color yellow { get { return new Color(1, 0.92156863f, 0.015686275f, 1); } }
		public static Color grey { get { return new Color(0.5f, 0.5f, 0.5f, 1); } }
		public static Color gray { get { return grey; } }
		public static Color clear { get { return new Color(0, 0, 0, 0); } }
		public static Color Lerp(Color x, Color y, float t)
		{
			t = Mathf.Clamp01(t);
			return new Color(x.r + (y.r - x.r) * t, x.g + (y.g - x.g) * t, x.b + (y.b - x.b) * t, x.a + (y.a - x.a) * t);
		}
		public static Color operator *(Color x, float d) { return new Color(x.r * d, x.g * d, x.b * d, x.a * d); }
		public static Color operator *(Color x, Color y) { return new Color(x.r * y.r, x.g * y.g, x.b * y.b, x.a * y.a); }
		public static Color operator +(Color x, Color y) { return new Color(x.r + y.r, x.g + y.g, x.b + y.b, x.a + y.a); }
		/// <summary>
		/// Exact, component by component: a colour from Lerp and one typed by hand can differ in
		/// the last bit and compare unequal, where Unity's == allows a small tolerance.
		/// </summary>
		public static bool operator ==(Color x, Color y) { return x.r == y.r && x.g == y.g && x.b == y.b && x.a == y.a; }
		public static bool operator !=(Color x, Color y) { return !(x == y); }
		public override bool Equals(object o) { return o is Color && this == (Color)o; }
		public override int GetHashCode() { return r.GetHashCode() ^ g.GetHashCode() ^ b.GetHashCode() ^ a.GetHashCode(); }
		public override string ToString() { return string.Format("RGBA({0:F3}, {1:F3}, {2:F3}, {3:F3})", r, g, b, a); }
	}

	public static class Mathf
	{
		public const float PI = (float)Math.PI;
		public const float Infinity = float.PositiveInfinity;
		public const float NegativeInfinity = float.NegativeInfinity;
		public const float Deg2Rad = PI / 180f;
		public const float Rad2Deg = 180f / PI;
		public const float Epsilon = float.Epsilon;
		public static float Sin(float f) { return (float)Math.Sin(f); }
		public static float Cos(float f) { return (float)Math.Cos(f); }
		public static float Tan(float f) { return (float)Math.Tan(f); }
		public static float Asin(float f) { return (float)Math.Asin(f); }
		public static float Acos(float f) { return (float)Math.Acos(f); }
		public static float Atan(float f) { return (float)Math.Atan(f); }
		public static float Atan2(float y, float x) { return (float)Math.Atan2(y, x); }
		public static float Sqrt(float f) { return (float)Math.Sqrt(f); }
		public static float Abs(float f) { return Math.Abs(f); }
		public static int Abs(int i) { return Math.Abs(i); }
		public static float Min(float a, float b) { return a < b ? a : b; }
		public static int Min(int a, int b) { return a < b ? a : b; }
		public static float Max(float a, float b) { return a > b ? a : b; }
		public static int Max(int a, int b) { return a > b ? a : b; }
		public static float Pow(float f, float p) { return (float)Math.Pow(f, p); }
		public static float Exp(float f) { return (float)Math.Exp(f); }
		public static float Log(float f) { return (float)Math.Log(f); }
		public static float Log10(float f) { return (float)Math.Log10(f); }
		public static float Ceil(float f) { return (float)Math.Ceiling(f); }
		public static float Floor(float f) { return (float)Math.Floor(f); }
		public static float Round(float f) { return (float)Math.Round(f, MidpointRounding.ToEven); }
		public static int CeilToInt(float f) { return (int)Math.Ceiling(f); }
		public static int FloorToInt(float f) { return (int)Math.Floor(f); }
		public static int RoundToInt(float f) { return (int)Math.Round(f, MidpointRounding.ToEven); }
		public static float Sign(float f) { return f >= 0f ? 1f : -1f; }
		public static float Clamp(float v, float min, float max) { return v < min ? min : v > max ? max : v; }
		public static int Clamp(int v, int min, int max) { return v < min ? min : v > max ? max : v; }
		public static float Clamp01(float v) { return Clamp(v, 0f, 1f); }
		public static float Lerp(float a, float b, float t) { return a + (b - a) * Clamp01(t); }
		public static float LerpAngle(float a, float b, float t)
		{
			float l_Delta = Repeat(b - a, 360f);
			if (l_Delta > 180f) l_Delta -= 360f;
			return a + l_Delta * Clamp01(t);
		}
		public static float InverseLerp(float a, float b, float v) { return a != b ? Clamp01((v - a) / (b - a)) : 0f; }
		public static float MoveTowards(float a, float b, float d) { return Abs(b - a) <= d ? b : a + Sign(b - a) * d; }
		public static float Repeat(float t, float length) { return Clamp(t - Floor(t / length) * length, 0f, length); }
		public static float PingPong(float t, float length) { t = Repeat(t, length * 2f); return length - Abs(t - length); }
		public static float SmoothStep(float a, float b, float t) { t = Clamp01(t); t = -2f * t * t * t + 3f * t * t; return b * t + a * (1f - t); }
		public static bool Approximately(float a, float b) { return Abs(b - a) < Max(1e-6f * Max(Abs(a), Abs(b)), Epsilon * 8f); }
	}

	public static class Random
	{
		/// <summary>
		/// Seeded with 0 at start, so every run draws the same sequence until seed is set; Unity
		/// seeds its generator differently each time the player starts.
		/// </summary>
		private static System.Random s_Random = new System.Random(0);
		public static int seed { set { s_Random = new System.Random(value); } }
		/// <summary>
		/// NextDouble stays below 1, so value lies in [0, 1) and never reaches 1; Unity's value can
		/// be 1 as well.
		/// </summary>
		public static float value { get { return (float)s_Random.NextDouble(); } }
		/// <summary>
		/// Built on value, so the maximum is never returned: Range(2f, 5f) gives 2 + 3 × value,
		/// from 2 up to just under 5, while Unity's float Range includes 5.
		/// </summary>
		public static float Range(float a_Min, float a_Max) { return a_Min + (a_Max - a_Min) * value; }
		public static int Range(int a_Min, int a_Max) { return a_Max <= a_Min ? a_Min : s_Random.Next(a_Min, a_Max); }
		public static Vector3 insideUnitSphere
		{
			get { return new Vector3(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f)).normalized * value; }
		}
	}
}
