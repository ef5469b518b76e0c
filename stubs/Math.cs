// Stand-in for the Unity engine: vectors, quaternions, matrices, colours, rectangles, Mathf and
// Random, built on System.Numerics. Not Unity's code.
using System;
using N = System.Numerics;

namespace UnityEngine {
	public struct Vector2 {
		public float x;
		public float y;

		public Vector2(float x, float y) {
			this.x = x;
			this.y = y;
		}

		public static implicit operator Vector2(Vector3 v) {
			return new Vector2(v.x, v.y);
		}

		public static implicit operator Vector3(Vector2 v) {
			return new Vector3(v.x, v.y, 0f);
		}
	}

	public struct Vector3 {
		public float x;
		public float y;
		public float z;

		public Vector3(float x, float y, float z) {
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public static Vector3 zero {
			get { return new Vector3(0f, 0f, 0f); }
		}

		public static Vector3 one {
			get { return new Vector3(1f, 1f, 1f); }
		}

		public static Vector3 up {
			get { return new Vector3(0f, 1f, 0f); }
		}

		public static Vector3 forward {
			get { return new Vector3(0f, 0f, 1f); }
		}

		public float magnitude {
			get { return (float) Math.Sqrt(SqrMagnitude(this)); }
		}

		public static Vector3 operator +(Vector3 a, Vector3 b) {
			return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		}

		public static Vector3 operator -(Vector3 a, Vector3 b) {
			return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
		}

		public static Vector3 operator *(Vector3 a, float d) {
			return new Vector3(a.x * d, a.y * d, a.z * d);
		}

		public static Vector3 operator *(float d, Vector3 a) {
			return a * d;
		}

		public static Vector3 operator /(Vector3 a, float d) {
			return new Vector3(a.x / d, a.y / d, a.z / d);
		}

		public static bool operator ==(Vector3 a, Vector3 b) {
			return SqrMagnitude(a - b) < 1e-10f;
		}

		public static bool operator !=(Vector3 a, Vector3 b) {
			return !(a == b);
		}

		public static float SqrMagnitude(Vector3 v) {
			return v.x * v.x + v.y * v.y + v.z * v.z;
		}

		public static Vector3 Scale(Vector3 a, Vector3 b) {
			return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);
		}

		internal static Vector3 Inverse(Vector3 v) {
			return new Vector3(1f / v.x, 1f / v.y, 1f / v.z);
		}

		public static Vector3 Lerp(Vector3 a, Vector3 b, float t) {
			return a + (b - a) * Mathf.Clamp01(t);
		}

		public static Vector3 MoveTowards(Vector3 current, Vector3 target, float maxDistanceDelta) {
			Vector3 toTarget = target - current;
			float distance = toTarget.magnitude;
			return distance <= maxDistanceDelta || distance == 0f ? target : current + toTarget / distance * maxDistanceDelta;
		}

		public override string ToString() {
			return string.Format("({0:0.00}, {1:0.00}, {2:0.00})", x, y, z);
		}

		internal N.Vector3 ToNumerics() {
			return new N.Vector3(x, y, z);
		}

		internal static Vector3 FromNumerics(N.Vector3 v) {
			return new Vector3(v.X, v.Y, v.Z);
		}
	}

	/// <summary>
	/// Euler angles apply z, then x, then y, as the engine's do; a * b turns by b, then by a.
	/// </summary>
	public struct Quaternion {
		internal N.Quaternion value;

		public static Quaternion identity {
			get { return new Quaternion { value = N.Quaternion.Identity }; }
		}

		public static Quaternion Euler(float x, float y, float z) {
			return new Quaternion { value = N.Quaternion.CreateFromYawPitchRoll(y * Mathf.Deg2Rad, x * Mathf.Deg2Rad, z * Mathf.Deg2Rad) };
		}

		internal static Quaternion AngleAxis(float angle, Vector3 axis) {
			return new Quaternion { value = N.Quaternion.CreateFromAxisAngle(N.Vector3.Normalize(axis.ToNumerics()), angle * Mathf.Deg2Rad) };
		}

		internal static Quaternion Inverse(Quaternion q) {
			return new Quaternion { value = N.Quaternion.Inverse(q.value) };
		}

		/// <summary>
		/// The rotation that turns forward (z) onto the direction, keeping up as near y as it can.
		/// </summary>
		internal static Quaternion LookRotation(Vector3 forward) {
			N.Vector3 z = N.Vector3.Normalize(forward.ToNumerics());
			N.Vector3 x = N.Vector3.Normalize(N.Vector3.Cross(N.Vector3.UnitY, z));
			N.Vector3 y = N.Vector3.Cross(z, x);
			N.Matrix4x4 basis = new N.Matrix4x4(x.X, x.Y, x.Z, 0f, y.X, y.Y, y.Z, 0f, z.X, z.Y, z.Z, 0f, 0f, 0f, 0f, 1f);
			return new Quaternion { value = N.Quaternion.CreateFromRotationMatrix(basis) };
		}

		public static Quaternion operator *(Quaternion a, Quaternion b) {
			return new Quaternion { value = a.value * b.value };
		}

		public static Vector3 operator *(Quaternion rotation, Vector3 point) {
			return Vector3.FromNumerics(N.Vector3.Transform(point.ToNumerics(), rotation.value));
		}

		public static Quaternion RotateTowards(Quaternion from, Quaternion to, float maxDegreesDelta) {
			float dot = Math.Min(Math.Abs(N.Quaternion.Dot(from.value, to.value)), 1f);
			float angle = (float) Math.Acos(dot) * 2f * Mathf.Rad2Deg;
			return angle <= maxDegreesDelta ? to : new Quaternion { value = N.Quaternion.Slerp(from.value, to.value, maxDegreesDelta / angle) };
		}
	}

	/// <summary>
	/// a * b transforms by b, then by a, as the engine's matrices do.
	/// </summary>
	public struct Matrix4x4 {
		internal N.Matrix4x4 value;

		internal static Matrix4x4 TRS(Vector3 position, Quaternion rotation, Vector3 scale) {
			return new Matrix4x4 { value = N.Matrix4x4.CreateScale(scale.ToNumerics()) * N.Matrix4x4.CreateFromQuaternion(rotation.value) * N.Matrix4x4.CreateTranslation(position.ToNumerics()) };
		}

		public static Matrix4x4 operator *(Matrix4x4 a, Matrix4x4 b) {
			return new Matrix4x4 { value = b.value * a.value };
		}

		public Matrix4x4 inverse {
			get {
				N.Matrix4x4.Invert(value, out N.Matrix4x4 result);
				return new Matrix4x4 { value = result };
			}
		}

		public Vector3 MultiplyPoint3x4(Vector3 point) {
			return Vector3.FromNumerics(N.Vector3.Transform(point.ToNumerics(), value));
		}
	}

	public struct Color {
		public float r;
		public float g;
		public float b;
		public float a;

		public Color(float r, float g, float b, float a = 1f) {
			this.r = r;
			this.g = g;
			this.b = b;
			this.a = a;
		}

		public static Color red {
			get { return new Color(1f, 0f, 0f); }
		}

		public static Color green {
			get { return new Color(0f, 1f, 0f); }
		}

		public static Color white {
			get { return new Color(1f, 1f, 1f); }
		}

		public static Color black {
			get { return new Color(0f, 0f, 0f); }
		}
	}

	public struct Rect {
		public float x;
		public float y;
		public float width;
		public float height;

		public Rect(float x, float y, float width, float height) {
			this.x = x;
			this.y = y;
			this.width = width;
			this.height = height;
		}

		public bool Contains(Vector2 point) {
			return point.x >= x && point.x < x + width && point.y >= y && point.y < y + height;
		}
	}

	public static class Mathf {
		public const float Deg2Rad = (float) Math.PI / 180f;
		public const float Rad2Deg = 180f / (float) Math.PI;

		public static float Abs(float f) {
			return Math.Abs(f);
		}

		public static int Abs(int value) {
			return Math.Abs(value);
		}

		public static float Max(float a, float b) {
			return Math.Max(a, b);
		}

		public static int Max(int a, int b) {
			return Math.Max(a, b);
		}

		public static float Clamp(float value, float min, float max) {
			return Math.Min(Math.Max(value, min), max);
		}

		public static float Clamp01(float value) {
			return Clamp(value, 0f, 1f);
		}

		public static float Lerp(float a, float b, float t) {
			return a + (b - a) * Clamp01(t);
		}

		public static int FloorToInt(float f) {
			return (int) Math.Floor(f);
		}

		public static int CeilToInt(float f) {
			return (int) Math.Ceiling(f);
		}

		public static float Atan2(float y, float x) {
			return (float) Math.Atan2(y, x);
		}
	}

	/// <summary>
	/// Setting seed restarts the sequence; int Range excludes max, float Range includes it.
	/// </summary>
	public static class Random {
		private static System.Random generator = new System.Random(0);
		private static int currentSeed;

		public static int seed {
			get { return currentSeed; }
			set {
				currentSeed = value;
				generator = new System.Random(value);
			}
		}

		public static int Range(int min, int max) {
			return max <= min ? min : generator.Next(min, max);
		}

		public static float Range(float min, float max) {
			return min + (max - min) * (float) (generator.Next() / (double) (int.MaxValue - 1));
		}
	}
}
