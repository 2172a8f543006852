// Stand-in for the Steamworks.NET SteamUser (Steam client API): the signed-in Steam user.
using System;

namespace Steamworks
{
	public static class SteamUser
	{
		public static CSteamID GetSteamID()
		{
			throw new NotImplementedException("issue 11");
		}
	}
}
