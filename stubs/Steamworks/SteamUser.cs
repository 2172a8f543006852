// Stand-in for the Steamworks.NET SteamUser (Steam client API): the signed-in Steam user.
namespace Steamworks
{
	public static class SteamUser
	{
		/// <summary>The user the stand-in's STEAM_STANDIN_USER names (account id, default 1).</summary>
		public static CSteamID GetSteamID()
		{
			return new CSteamID(WorkshopStore.ToSteamId(WorkshopStore.CurrentAccount));
		}
	}
}
