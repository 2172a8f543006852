// Stand-in for the SteamManager script of Steamworks.NET (Steam client API): the scene object that starts Steam; Initialized says whether it did.
using UnityEngine;

namespace Steamworks
{
	/// <summary>The scene object that starts the Steam client. The stand-in runs in this process and needs only its workshop folder.</summary>
	public class SteamManager : MonoBehaviour
	{
		public static bool Initialized
		{
			get { return System.IO.Directory.Exists(WorkshopStore.Root); }
		}
	}
}
