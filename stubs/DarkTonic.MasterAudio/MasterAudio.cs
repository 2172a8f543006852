// Stand-in for Master Audio's MasterAudio (DarkTonic.MasterAudio): no sound is played; each one is logged.
using UnityEngine;

namespace DarkTonic.MasterAudio
{
	public class MasterAudio
	{
		public static void PlaySoundAndForget(string sType)
		{
			Debug.Log("[AUDIO] play sound: " + sType);
		}
	}
}
