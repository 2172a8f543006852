// Stand-in for the SteamManager script of Steamworks.NET (Steam client API): the scene object that starts Steam; Initialized says whether it did.
using UnityEngine;

namespace Steamworks
{
	/// <summary>
	/// The scene object that starts the Steam client. Steam is not started here until the workshop
	/// stand-in exists (issue 11), so Initialized stays false and the workshop code takes its
	/// "no Steam" paths.
	/// </summary>
	public class SteamManager : MonoBehaviour
	{
		public static bool Initialized { get; private set; }
	}
}
