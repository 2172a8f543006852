// Stand-in for Unity's PlayerPrefs (UnityEngine): preferences kept in memory for the run.
using System.Collections.Generic;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		static readonly Dictionary<string, string> strings = new Dictionary<string, string>();

		public static void SetString(string key, string value)
		{
			strings[key] = value;
		}

		/// <summary>
		/// Unity writes the preferences to disk here; these live in memory only, so there is
		/// nothing to write.
		/// </summary>
		public static void Save()
		{
		}
	}
}
