// Stand-in for the Steamworks.NET PersonaStateChange_t (Steam client API): broadcast when a user's name or state changes.
namespace Steamworks
{
	/// <summary>Broadcast when the persona (name, state) of the Steam user m_ulSteamID changes.</summary>
	public struct PersonaStateChange_t
	{
		public ulong m_ulSteamID;
	}
}
