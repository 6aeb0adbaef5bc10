// Blocksters terrain library: the cells along a ray.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Blocksters.MathLib
{
	/// <summary>
	/// Walks the unit cells a ray passes through (Amanatides and Woo).
	/// </summary>
	public static class RayTracer
	{
		/// <summary>
		/// A cell on the ray. face: the side (Side numbering, index into BlockFace.normal) the ray
		/// entered this cell by, so the cell before it is this one plus normal[face]; prevFace: the
		/// side it left the previous cell by.
		/// </summary>
		public struct Hit
		{
			public int x, y, z, face, prevFace;
		}

		// Side numbers: Top, Bottom, West, East, South, North.
		const int Top = 0, Bottom = 1, West = 2, East = 3, South = 4, North = 5;

		/// <summary>
		/// The cells from the origin's on, in order, without end: the caller stops. The length of dir
		/// is no limit; a zero dir gives the origin's cell only.
		/// </summary>
		public static IEnumerable<Hit> trace(Vector3 origin, Vector3 dir)
		{
			double[] o = { origin.x, origin.y, origin.z }, d = { dir.x, dir.y, dir.z };
			int[] cell = new int[3], step = new int[3];
			double[] tMax = new double[3], tDelta = new double[3];
			// Side entered when stepping along each axis in the ray's direction, and the other one.
			int[] enter = new int[3], leave = new int[3];
			int[] negative = { West, Bottom, South }, positive = { East, Top, North };
			int major = 0;
			for (int i = 0; i < 3; i++)
			{
				cell[i] = (int)Math.Floor(o[i]);
				step[i] = Math.Sign(d[i]);
				tDelta[i] = d[i] != 0 ? 1 / Math.Abs(d[i]) : double.PositiveInfinity;
				tMax[i] = step[i] > 0 ? (cell[i] + 1 - o[i]) * tDelta[i] : step[i] < 0 ? (o[i] - cell[i]) * tDelta[i] : double.PositiveInfinity;
				enter[i] = step[i] > 0 ? negative[i] : positive[i];
				leave[i] = step[i] > 0 ? positive[i] : negative[i];
				if (Math.Abs(d[i]) > Math.Abs(d[major]))
					major = i;
			}
			yield return new Hit { x = cell[0], y = cell[1], z = cell[2], face = enter[major], prevFace = leave[major] };
			if (d[major] == 0)
				yield break;
			while (true)
			{
				int a = tMax[0] < tMax[1] ? (tMax[0] < tMax[2] ? 0 : 2) : (tMax[1] < tMax[2] ? 1 : 2);
				cell[a] += step[a];
				tMax[a] += tDelta[a];
				yield return new Hit { x = cell[0], y = cell[1], z = cell[2], face = enter[a], prevFace = leave[a] };
			}
		}
	}
}
