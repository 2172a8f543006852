// Stand-in for the Steamworks.NET SteamUtils (Steam client API): facts about the running Steam app.
namespace Steamworks
{
	public static class SteamUtils
	{
		public static AppId_t GetAppID()
		{
			return WorkshopStore.appId;
		}
	}
}
