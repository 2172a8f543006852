// Stand-in for the Steamworks.NET SteamAPI (Steam client API): RunCallbacks, which the host calls every frame to deliver queued call results and callbacks.
namespace Steamworks
{
	public static class SteamAPI
	{
		/// <summary>Delivers the call results and broadcasts queued since the last frame.</summary>
		public static void RunCallbacks()
		{
			CallbackDispatcher.RunFrame();
		}
	}
}
