// Stand-in for the engine: vectors, rotations, colours, maths, random numbers and curves, written
// from what src/, the example and the tests call. It is not the engine.
using System;
using System.Globalization;

namespace UnityEngine {
	public struct Vector3 {
		public float x, y, z;
		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }

		public static Vector3 zero { get { return new Vector3(0, 0, 0); } }
		public float magnitude { get { return MathF.Sqrt(x * x + y * y + z * z); } }

		public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
		public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
		public static Vector3 operator /(Vector3 a, float d) { return new Vector3(a.x / d, a.y / d, a.z / d); }

		// A zero vector stays zero.
		public static Vector3 Normalize(Vector3 v) {
			float m = v.magnitude;
			return m > 0 ? v / m : zero;
		}

		public static Vector3 Lerp(Vector3 a, Vector3 b, float t) {
			return a + (b - a) * Mathf.Clamp01(t);
		}

		public override string ToString() {
			return string.Format(CultureInfo.InvariantCulture, "({0:F1}, {1:F1}, {2:F1})", x, y, z);
		}
	}

	// Kept as Euler angles in degrees, applied z, then x, then y.
	public struct Quaternion {
		/// <summary>
		/// Angles are returned as stored, even when negative or over 360, whereas Unity reports
		/// each angle between 0 and 360.
		/// </summary>
		public Vector3 eulerAngles;

		/// <summary>
		/// A default Quaternion is the identity here, whereas in Unity it is all zeros.
		/// </summary>
		public static Quaternion identity { get { return new Quaternion(); } }
		public static Quaternion Euler(Vector3 angles) { return new Quaternion { eulerAngles = angles }; }
		public static Quaternion Euler(float x, float y, float z) { return Euler(new Vector3(x, y, z)); }

		internal Vector3 rotate(Vector3 v) {
			float r = MathF.PI / 180, cz = MathF.Cos(eulerAngles.z * r), sz = MathF.Sin(eulerAngles.z * r);
			float cx = MathF.Cos(eulerAngles.x * r), sx = MathF.Sin(eulerAngles.x * r);
			float cy = MathF.Cos(eulerAngles.y * r), sy = MathF.Sin(eulerAngles.y * r);
			v = new Vector3(v.x * cz - v.y * sz, v.x * sz + v.y * cz, v.z);
			v = new Vector3(v.x, v.y * cx - v.z * sx, v.y * sx + v.z * cx);
			return new Vector3(v.x * cy + v.z * sy, v.y, -v.x * sy + v.z * cy);
		}
	}

	public struct Color {
		public float r, g, b, a;
		public Color(float r, float g, float b, float a = 1) { this.r = r; this.g = g; this.b = b; this.a = a; }

		public static Color red { get { return new Color(1, 0, 0); } }
		public static Color green { get { return new Color(0, 1, 0); } }
		public static Color yellow { get { return new Color(1, 1, 0); } }
		public static Color cyan { get { return new Color(0, 1, 1); } }

		public override string ToString() {
			return string.Format(CultureInfo.InvariantCulture, "RGBA({0:F3}, {1:F3}, {2:F3}, {3:F3})", r, g, b, a);
		}
	}

	public static class Mathf {
		public static float Abs(float f) { return Math.Abs(f); }
		public static float Clamp01(float t) { return Math.Clamp(t, 0, 1); }
		public static float Lerp(float a, float b, float t) { return a + (b - a) * Clamp01(t); }
		public static float Round(float f) { return MathF.Round(f); }
		/// <summary>
		/// An empty list throws here, whereas Unity returns 0.
		/// </summary>
		public static int Max(params int[] values) { return System.Linq.Enumerable.Max(values); }
		public static int Min(params int[] values) { return System.Linq.Enumerable.Min(values); }
		public static int FloorToInt(float f) { return (int)MathF.Floor(f); }
	}

	// Seeded alike at each start of the engine, so runs repeat.
	public class Random {
		static System.Random generator = new System.Random(0);
		internal static void reset() { generator = new System.Random(0); }

		// The upper bound is left out.
		public static int Range(int min, int max) { return min < max ? generator.Next(min, max) : min; }

		// The upper bound is included.
		public static float Range(float min, float max) {
			return min + (max - min) * (generator.Next(int.MaxValue) / (float)(int.MaxValue - 1));
		}
	}

	public struct Keyframe {
		public float time, value;
		public Keyframe(float time, float value) { this.time = time; this.value = value; }
	}

	// Linear between keys, held flat before the first and after the last.
	public class AnimationCurve {
		Keyframe[] keys;
		public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }

		/// <summary>
		/// Unity instead evaluates a smooth cubic between keys using their tangents, so values
		/// between keys differ.
		/// </summary>
		public float Evaluate(float time) {
			if (time <= keys[0].time) return keys[0].value;
			for (int i = 1; i < keys.Length; i++)
				if (time <= keys[i].time)
					return Mathf.Lerp(keys[i - 1].value, keys[i].value, (time - keys[i - 1].time) / (keys[i].time - keys[i - 1].time));
			return keys[keys.Length - 1].value;
		}
	}
}
