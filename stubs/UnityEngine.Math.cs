// Stand-in for Unity's value types and math (Vector2, Vector3, Quaternion, Color, Mathf, Random,
// Time) and for Transform, with Unity's names and conventions (Euler angles in degrees, rotated
// Z then X then Y; eulerAngles read back in 0..360).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// t is used as given, so values outside 0..1 extrapolate; Unity's Vector3.Lerp clamps t to
	/// 0..1 first, as Mathf.Lerp below does.
	/// </summary>
	public struct Vector2
	{
		public float x, y;
		public Vector2(float x, float y) { this.x = x; this.y = y; }
		public static implicit operator Vector3(Vector2 v) { return new Vector3(v.x, v.y, 0f); }
	}

	public struct Vector3
	{
		public float x, y, z;
		public Vector3(float x, float y) { this.x = x; this.y = y; z = 0f; }
		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		public static Vector3 zero { get { return new Vector3(0f, 0f, 0f); } }
		public static Vector3 one { get { return new Vector3(1f, 1f, 1f); } }
		public void Set(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		public static float Distance(Vector3 a, Vector3 b) { return (a - b).magnitude; }
		public float magnitude { get { return (float)Math.Sqrt(x * x + y * y + z * z); } }
		public static Vector3 Lerp(Vector3 a, Vector3 b, float t) { return a + (b - a) * t; }
		public static Vector3 Scale(Vector3 a, Vector3 b) { return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z); }
		public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
		public static Vector3 operator *(Vector3 a, float f) { return new Vector3(a.x * f, a.y * f, a.z * f); }
		public override string ToString() { return string.Format("({0:F1}, {1:F1}, {2:F1})", x, y, z); }
	}

	public struct Quaternion
	{
		public float x, y, z, w;
		public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
		public static Quaternion identity { get { return new Quaternion(0f, 0f, 0f, 1f); } }

		static Quaternion Axis(float deg, int axis)
		{
			double h = deg * Math.PI / 360.0;
			float s = (float)Math.Sin(h), c = (float)Math.Cos(h);
			return axis == 0 ? new Quaternion(s, 0f, 0f, c) : axis == 1 ? new Quaternion(0f, s, 0f, c) : new Quaternion(0f, 0f, s, c);
		}

		public static Quaternion Euler(Vector3 euler) { return Axis(euler.y, 1) * Axis(euler.x, 0) * Axis(euler.z, 2); }
		public static Quaternion Euler(float x, float y, float z) { return Euler(new Vector3(x, y, z)); }

		public static Quaternion operator *(Quaternion a, Quaternion b)
		{
			return new Quaternion(
				a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
				a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
				a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
				a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
		}

		public static Vector3 operator *(Quaternion q, Vector3 v)
		{
			Quaternion p = q * new Quaternion(v.x, v.y, v.z, 0f) * new Quaternion(-q.x, -q.y, -q.z, q.w);
			return new Vector3(p.x, p.y, p.z);
		}

		public Quaternion inverse { get { return new Quaternion(-x, -y, -z, w); } }

		public Vector3 eulerAngles
		{
			get
			{
				double sx = 2.0 * (w * x - y * z);
				sx = Math.Max(-1.0, Math.Min(1.0, sx));
				double ex = Math.Asin(sx);
				double ey = Math.Atan2(2.0 * (w * y + x * z), 1.0 - 2.0 * (x * x + y * y));
				double ez = Math.Atan2(2.0 * (w * z + x * y), 1.0 - 2.0 * (x * x + z * z));
				return new Vector3(Deg(ex), Deg(ey), Deg(ez));
			}
		}

		static float Deg(double rad)
		{
			// Rounds to three decimals, which Unity does not, so a 90° turn made by Euler reads
			// back as exactly 90 instead of a value a few millionths off.
			double d = Math.Round(rad * 180.0 / Math.PI, 3) % 360.0;
			return (float)(d < 0 ? d + 360.0 : d);
		}
	}

	public struct Color
	{
		public float r, g, b, a;
		public Color(float r, float g, float b) : this(r, g, b, 1f) { }
		public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
		public static Color red { get { return new Color(1f, 0f, 0f); } }
		public static Color green { get { return new Color(0f, 1f, 0f); } }
		public static Color blue { get { return new Color(0f, 0f, 1f); } }
		public static Color yellow { get { return new Color(1f, 0.92156863f, 0.015686275f); } }
		public static Color white { get { return new Color(1f, 1f, 1f); } }
		public static Color gray { get { return new Color(0.5f, 0.5f, 0.5f); } }
		public static Color operator *(Color c, float f) { return new Color(c.r * f, c.g * f, c.b * f, c.a * f); }
	}

	public static class Mathf
	{
		public const float PI = (float)Math.PI;
		public static float Abs(float f) { return Math.Abs(f); }
		public static int Abs(int value) { return Math.Abs(value); }
		public static float Clamp01(float f) { return f < 0f ? 0f : f > 1f ? 1f : f; }
		public static float Lerp(float a, float b, float t) { return a + (b - a) * Clamp01(t); }
		public static float Atan2(float y, float x) { return (float)Math.Atan2(y, x); }
	}

	public static class Random
	{
		/// <summary>
		/// Starts from seed 0, so every run draws the same numbers until InitState is called; Unity
		/// seeds its generator with a varying value at startup.
		/// </summary>
		static System.Random s_rnd = new System.Random(0);
		public static void InitState(int seed) { s_rnd = new System.Random(seed); }
		public static int Range(int minInclusive, int maxExclusive) { return maxExclusive <= minInclusive ? minInclusive : s_rnd.Next(minInclusive, maxExclusive); }
	}

	public static class Time
	{
		public static float deltaTime { get; internal set; }
		public static float time { get; internal set; }
	}

	public class Transform : Component
	{
		internal Vector3 m_v3LocalPosition;
		internal Quaternion m_qLocalRotation = Quaternion.identity;
		internal Vector3 m_v3LocalScale = Vector3.one;
		internal List<Transform> m_lChildren = new List<Transform>();
		Transform m_parent;

		public Vector3 localPosition { get { return m_v3LocalPosition; } set { m_v3LocalPosition = value; } }
		public Quaternion localRotation { get { return m_qLocalRotation; } set { m_qLocalRotation = value; } }
		public Vector3 localScale { get { return m_v3LocalScale; } set { m_v3LocalScale = value; } }

		/// <summary>Re-parents keeping the local values.</summary>
		public Transform parent
		{
			get { return m_parent; }
			// Unity's parent setter keeps the world position, rotation and scale and recomputes
			// the local ones; this stub keeps the local values, so the world pose follows the new
			// parent.
			set
			{
				if (m_parent != null) m_parent.m_lChildren.Remove(this);
				m_parent = value;
				if (value != null) value.m_lChildren.Add(this);
			}
		}

		public Quaternion rotation { get { return m_parent == null ? m_qLocalRotation : m_parent.rotation * m_qLocalRotation; } }
		Vector3 lossyScale { get { return m_parent == null ? m_v3LocalScale : Vector3.Scale(m_parent.lossyScale, m_v3LocalScale); } }

		public Vector3 position
		{
			get { return m_parent == null ? m_v3LocalPosition : m_parent.position + m_parent.rotation * Vector3.Scale(m_parent.lossyScale, m_v3LocalPosition); }
			set
			{
				if (m_parent == null) { m_v3LocalPosition = value; return; }
				Vector3 v = m_parent.rotation.inverse * (value - m_parent.position);
				Vector3 s = m_parent.lossyScale;
				m_v3LocalPosition = new Vector3(v.x / s.x, v.y / s.y, v.z / s.z);
			}
		}

		public int childCount { get { return m_lChildren.Count; } }
		public Transform GetChild(int index) { return m_lChildren[index]; }

		public Transform Find(string path)
		{
			Transform tr = this;
			foreach (string part in path.Split('/'))
			{
				tr = tr.m_lChildren.Find(c => c.gameObject.name == part);
				if (tr == null) return null;
			}
			return tr;
		}

		public void Rotate(float xAngle, float yAngle, float zAngle) { m_qLocalRotation = m_qLocalRotation * Quaternion.Euler(xAngle, yAngle, zAngle); }

		internal override void DestroyComponent() { }
	}
}
