// Blocksters terrain library: integer block and chunk coordinates.
using System;
using System.Collections.Generic;

namespace Blocksters.MathLib
{
	/// <summary>
	/// Integer vector: block and chunk coordinates.
	/// </summary>
	public struct Vector3i : IEquatable<Vector3i>
	{
		public readonly int X, Y, Z;

		public Vector3i(int x, int y, int z)
		{
			X = x; Y = y; Z = z;
		}

		public static bool operator ==(Vector3i a, Vector3i b) { return a.X == b.X && a.Y == b.Y && a.Z == b.Z; }
		public static bool operator !=(Vector3i a, Vector3i b) { return !(a == b); }
		public static Vector3i operator -(Vector3i a, Vector3i b) { return new Vector3i(a.X - b.X, a.Y - b.Y, a.Z - b.Z); }

		public int LengthSquared() { return X * X + Y * Y + Z * Z; }

		/// <summary>
		/// Arithmetic shift of each part: block -> chunk coordinates, so -1 >> 4 is -1.
		/// </summary>
		public Vector3i ShiftRight(int n) { return new Vector3i(X >> n, Y >> n, Z >> n); }

		public bool Equals(Vector3i o) { return this == o; }
		public override bool Equals(object o) { return o is Vector3i && this == (Vector3i)o; }
		public override int GetHashCode() { return (X * 73856093) ^ (Y * 19349663) ^ (Z * 83492791); }
		public override string ToString() { return "(" + X + ", " + Y + ", " + Z + ")"; }
	}

	public class Vector3iEqualityComparer : IEqualityComparer<Vector3i>
	{
		public bool Equals(Vector3i a, Vector3i b) { return a == b; }
		public int GetHashCode(Vector3i v) { return v.GetHashCode(); }
	}
}
