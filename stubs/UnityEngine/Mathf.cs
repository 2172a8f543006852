// Stand-in for Unity's Mathf (UnityEngine): float maths helpers.
using System;

namespace UnityEngine
{
	public static class Mathf
	{
		public static int CeilToInt(float f)
		{
			return (int)Math.Ceiling(f);
		}

		public static int FloorToInt(float f)
		{
			return (int)Math.Floor(f);
		}

		/// <summary>
		/// Rounds to the nearest int; halves go to the even neighbour, as in Unity.
		/// </summary>
		public static int RoundToInt(float f)
		{
			return (int)Math.Round(f);
		}
	}
}
