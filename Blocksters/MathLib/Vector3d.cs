// Blocksters terrain library: a double vector and the player's capsule.
using System;

namespace Blocksters.MathLib
{
	public struct Vector3d
	{
		public readonly double X, Y, Z;

		public Vector3d(double x, double y, double z)
		{
			X = x; Y = y; Z = z;
		}
	}

	/// <summary>
	/// An upright capsule (a character controller's shape) centred on position.
	/// </summary>
	public class Capsule
	{
		readonly Vector3d position;
		readonly float height, radius;

		public Capsule(Vector3d position, float height, float radius)
		{
			this.position = position; this.height = height; this.radius = radius;
		}

		/// <summary>
		/// Whether the capsule overlaps the unit cell. collision is the shortest shift that moves the
		/// capsule out of it (straight up or down when the axis runs through the cell), fraction its
		/// length, the overlap's depth.
		/// </summary>
		public bool CollidesVoxel(Vector3i cell, out Vector3d collision, out float fraction)
		{
			double bottom = position.Y - height / 2, top = position.Y + height / 2;
			// Nearest point of the axis segment to the cell, then nearest point of the cell to it.
			double ay = Clamp(cell.Y + 0.5, Math.Min(bottom + radius, position.Y), Math.Max(top - radius, position.Y));
			double dx = position.X - Clamp(position.X, cell.X, cell.X + 1);
			double dy = ay - Clamp(ay, cell.Y, cell.Y + 1);
			double dz = position.Z - Clamp(position.Z, cell.Z, cell.Z + 1);
			double d = Math.Sqrt(dx * dx + dy * dy + dz * dz);
			collision = new Vector3d(0, 0, 0);
			fraction = 0;
			if (d >= radius)
				return false;
			if (d > 0)
			{
				double s = (radius - d) / d;
				collision = new Vector3d(dx * s, dy * s, dz * s);
			}
			else
			{
				double up = cell.Y + 1 - bottom, down = cell.Y - top;
				collision = new Vector3d(0, up < -down ? up : down, 0);
			}
			fraction = (float)Math.Sqrt(collision.X * collision.X + collision.Y * collision.Y + collision.Z * collision.Z);
			return true;
		}

		static double Clamp(double v, double min, double max) { return v < min ? min : v > max ? max : v; }
	}
}
