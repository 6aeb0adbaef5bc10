// Blocksters terrain library: named timing counters, in microseconds.
using System.Collections.Generic;
using System.Diagnostics;

namespace Blocksters.Performance
{
	public static class PerformanceMonitor
	{
		public class Counter
		{
			public string Name;
			public long Time, Last, Max;
			public int Count;

			public double Average {
				get { return Count == 0 ? 0 : (double) Time / Count; }
			}
		}

		static readonly List<Counter> counters = new List<Counter>();

		/// <summary>A copy, safe to enumerate while other threads record.</summary>
		public static List<Counter> Counters {
			get { lock (counters) return new List<Counter>(counters); }
		}

		/// <summary>Adds the time elapsed on the stopwatch to the named counter.</summary>
		public static void Record(string name, Stopwatch watch) {
			long micros = watch.ElapsedTicks * 1000000 / Stopwatch.Frequency;
			lock (counters) {
				Counter c = counters.Find(x => x.Name == name);
				if (c == null)
					counters.Add(c = new Counter { Name = name });
				c.Time += micros;
				c.Last = micros;
				c.Max = System.Math.Max(c.Max, micros);
				c.Count++;
			}
		}
	}
}
