using System.Net.Sockets;

namespace MiroRix.Network
{
	/// <summary>
	/// The game's side of a multiplayer session: the connection to the relay that the players'
	/// games share, who hosts, how many real players there are, and the messages the game sends
	/// (setup, commands, target ticks). With no connection the game is single player.
	/// </summary>
	public class GameNetworkManager
	{
		public static GameNetworkManager instance = new GameNetworkManager();

		public bool isGameActive;
		public bool isResyncInProgress;
		/// <summary>
		/// People (not AI) in the session, this machine included.
		/// </summary>
		public int realPlayerCount;

		/// <summary>
		/// Players whose games have reported that setup is complete.
		/// </summary>
		public int SetupPlayerCount { get; private set; }

		TcpClient relayClient;
		bool isHost;

		public bool IsConnected()
		{
			return relayClient != null && relayClient.Connected;
		}

		public bool IsHost()
		{
			return IsConnected() && isHost;
		}

		public void OnStartGame()
		{
			throw new System.NotImplementedException("issue 10");
		}

		/// <summary>
		/// Sends a command to every player; it comes back with the tick it runs at.
		/// </summary>
		public void RecordUserCommand(UserCommand userCommand)
		{
			throw new System.NotImplementedException("issue 10");
		}

		public void RegisterTimingDesync()
		{
			throw new System.NotImplementedException("issue 10");
		}

		public void SendClientSetupComplete()
		{
			throw new System.NotImplementedException("issue 10");
		}

		public void SendGameSetup(bool isLoadedGame)
		{
			throw new System.NotImplementedException("issue 10");
		}

		/// <summary>
		/// Tells the clients they may run up to tick + tickWindow, and returns that tick.
		/// </summary>
		public int SendGameTargetTick(int tick, int tickWindow)
		{
			throw new System.NotImplementedException("issue 10");
		}
	}
}
