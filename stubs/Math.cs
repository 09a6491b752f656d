// Stand-in for the Unity engine (not the engine itself): the vector, rotation, matrix and rect
// types that the game's scripts use, with the real math they rely on. Rotations follow the
// engine's convention: y up, z forward, x right.
using System;

namespace UnityEngine {
	public struct Vector3 {
		public float x, y, z;
		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		public static Vector3 zero => new Vector3(0, 0, 0);
		public static Vector3 forward => new Vector3(0, 0, 1);
		public float magnitude => MathF.Sqrt(x * x + y * y + z * z);
		public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
		public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
		public override string ToString() => $"({x:F1}, {y:F2}, {z:F1})";
	}

	public struct Quaternion {
		public float x, y, z, w;
		public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
		public static Quaternion identity => new Quaternion(0, 0, 0, 1);

		/// <summary>Turns forward (0,0,1) onto the given direction with y kept up: a yaw, then a pitch.</summary>
		public static Quaternion LookRotation(Vector3 forward) {
			float m = forward.magnitude;
			if (m == 0) return identity;
			float yaw = MathF.Atan2(forward.x, forward.z) / 2, pitch = -MathF.Asin(forward.y / m) / 2;
			float sy = MathF.Sin(yaw), cy = MathF.Cos(yaw), sx = MathF.Sin(pitch), cx = MathF.Cos(pitch);
			return new Quaternion(cy * sx, sy * cx, -sy * sx, cy * cx);
		}

		/// <summary>Spherical interpolation along the shorter arc, t clamped to 0..1.</summary>
		public static Quaternion Slerp(Quaternion a, Quaternion b, float t) {
			t = Math.Clamp(t, 0f, 1f);
			float dot = a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w;
			if (dot < 0) { dot = -dot; b = new Quaternion(-b.x, -b.y, -b.z, -b.w); }
			float wa = 1 - t, wb = t;
			if (dot < 0.9995f) {
				float angle = MathF.Acos(dot), sin = MathF.Sin(angle);
				wa = MathF.Sin(wa * angle) / sin;
				wb = MathF.Sin(wb * angle) / sin;
			}
			var q = new Quaternion(a.x * wa + b.x * wb, a.y * wa + b.y * wb, a.z * wa + b.z * wb, a.w * wa + b.w * wb);
			float n = MathF.Sqrt(q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w);
			return new Quaternion(q.x / n, q.y / n, q.z / n, q.w / n);
		}

		public static Vector3 operator *(Quaternion q, Vector3 v) {
			// v + 2w(u x v) + 2u x (u x v), with u the vector part of q.
			var u = new Vector3(q.x, q.y, q.z);
			var c = Cross(u, v);
			return v + c * (2 * q.w) + Cross(u, c) * 2;
		}

		static Vector3 Cross(Vector3 a, Vector3 b) => new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
	}

	/// <summary>An affine matrix; its bottom row is always 0 0 0 1.</summary>
	public struct Matrix4x4 {
		public float m00, m01, m02, m03, m10, m11, m12, m13, m20, m21, m22, m23;
		public static Matrix4x4 identity => new Matrix4x4 { m00 = 1, m11 = 1, m22 = 1 };

		public static Matrix4x4 TRS(Vector3 pos, Quaternion q, Vector3 s) {
			float x = q.x, y = q.y, z = q.z, w = q.w;
			return new Matrix4x4 {
				m00 = (1 - 2 * (y * y + z * z)) * s.x, m01 = 2 * (x * y - w * z) * s.y, m02 = 2 * (x * z + w * y) * s.z, m03 = pos.x,
				m10 = 2 * (x * y + w * z) * s.x, m11 = (1 - 2 * (x * x + z * z)) * s.y, m12 = 2 * (y * z - w * x) * s.z, m13 = pos.y,
				m20 = 2 * (x * z - w * y) * s.x, m21 = 2 * (y * z + w * x) * s.y, m22 = (1 - 2 * (x * x + y * y)) * s.z, m23 = pos.z,
			};
		}

		public Vector3 MultiplyPoint3x4(Vector3 p) => new Vector3(
			m00 * p.x + m01 * p.y + m02 * p.z + m03,
			m10 * p.x + m11 * p.y + m12 * p.z + m13,
			m20 * p.x + m21 * p.y + m22 * p.z + m23);
	}

	public struct Rect {
		public float x, y, width, height;
		public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
		public override string ToString() => $"({x}, {y}, {width} x {height})";
	}
}
