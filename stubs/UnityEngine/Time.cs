// Stand-in for Unity's Time (UnityEngine): the frame clock. The host advances time, deltaTime and frameCount by a fixed step each frame; realtimeSinceStartup is wall time.
using System.Diagnostics;

namespace UnityEngine
{
	public static class Time
	{
		static readonly Stopwatch wallClock = Stopwatch.StartNew();

		/// <summary>Seconds of play since the start, at the beginning of this frame.</summary>
		public static float time { get; set; }
		/// <summary>Seconds the last frame took.</summary>
		public static float deltaTime { get; set; }
		/// <summary>Frames run so far.</summary>
		public static int frameCount { get; set; }

		/// <summary>Wall-clock seconds since the program started.</summary>
		public static float realtimeSinceStartup
		{
			get { return (float)wallClock.Elapsed.TotalSeconds; }
		}
	}
}
