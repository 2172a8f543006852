using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

namespace MiroRix.Network
{
	/// <summary>
	/// The game's side of a multiplayer session: the connection to the room (a relay) that the players'
	/// games share, who hosts, how many real players there are, and the messages the game sends
	/// (setup, commands, target ticks). With no connection the game is single player.
	/// </summary>
	public class GameNetworkManager
	{
		public static GameNetworkManager instance = new GameNetworkManager();

		enum MessageType : byte
		{
			GameSetup,
			ClientSetupComplete,
			UserCommandRequest,
			FutureUserCommand,
			UserCommand,
			TargetTick,
		}

		public bool isGameActive;
		public bool isResyncInProgress;
		/// <summary>
		/// People (not AI) in the session, this machine included.
		/// </summary>
		public int realPlayerCount;

		/// <summary>
		/// Players whose games have reported that setup is complete (the host counts itself).
		/// </summary>
		public int SetupPlayerCount { get; private set; }

		/// <summary>
		/// What the host chose in the lobby; a client gets it with the game setup.
		/// </summary>
		public MultiplayerGameSettings multiplayerGameSettings;

		SaveGame saveGame;
		PhotonRoom room;
		bool isHost;
		readonly byte[] sendBuffer = new byte[1 << 20];

		public bool IsConnected()
		{
			return room != null && room.IsConnected();
		}

		public bool IsHost()
		{
			return IsConnected() && isHost;
		}

		/// <summary>
		/// Joins the room on the port RELAY_PORT names; the host creates it (starts the relay) first.
		/// </summary>
		public void Connect(bool isHost)
		{
			this.isHost = isHost;
			int port = PhotonRoom.GetPort();
			room = isHost ? PhotonRoom.Create(port) : PhotonRoom.Join(port);
			room.onEvent = OnEvent;
		}

		public void Disconnect()
		{
			room?.Leave();
			room = null;
			isGameActive = false;
		}

		/// <summary>
		/// The host's lobby start: runs the new multiplayer game, which sends the setup to the clients.
		/// </summary>
		public IEnumerator StartGameCo(MultiplayerGameSettings multiplayerGameSettings)
		{
			this.multiplayerGameSettings = multiplayerGameSettings;
			if (multiplayerGameSettings.scenarioGameType != ScenarioGame.Type.Random)
			{
				ResourceSingleton<MultiplayerManager>.Instance.activeScenarioGame = ResourceSingleton<ScenarioManager>.Instance.FindScenarioGame(multiplayerGameSettings.scenarioPublishedFileId);
			}
			CoreManager.instance.NewGame();
			yield return RunGameCo(false, null);
		}

		/// <summary>
		/// The host's lobby load: loads the named save on every peer (the clients get it with the setup).
		/// </summary>
		public IEnumerator LoadGameCo(MultiplayerGameSettings multiplayerGameSettings, string saveName)
		{
			this.multiplayerGameSettings = multiplayerGameSettings;
			saveGame = ResourceSingleton<SaveGameManager>.Instance.Load(saveName);
			CoreManager.instance.NewGame();
			yield return RunGameCo(true, saveGame);
		}

		/// <summary>
		/// Builds the game on this peer, then starts it once the setup is complete; until then (mpMaxTick 0,
		/// networked) no tick runs.
		/// </summary>
		IEnumerator RunGameCo(bool isLoadedGame, SaveGame saveGame)
		{
			Game game = Game.instance;
			game.networkMode = Game.NetworkMode.NETWORKED;
			game.mpMaxTick = 0;
			if (isLoadedGame)
			{
				// The host holds at the saved tick until every client is set up, then extends mpMaxTick from it.
				yield return CoreManager.instance.StartCoroutine(game.LoadMultiplayerSaveGameCo(multiplayerGameSettings, saveGame));
				if (!isHost)
				{
					SendClientSetupComplete();
				}
			}
			else
			{
				yield return CoreManager.instance.StartCoroutine(game.PlayMultiplayerScenarioCo(multiplayerGameSettings));
				// Clients wait for the host's first target tick.
				if (isHost)
				{
					game.StartMultiplayerGame();
					Send(MessageType.TargetTick, game.mpMaxTick);
				}
				game.InitAndRefreshFogOfWar();
			}
			game.OnStartGame();
		}

		public void OnStartGame()
		{
			Game game = Game.instance;
			realPlayerCount = game.playerManager.playerCount - game.playerManager.aiPlayerCount;
			// The n-th human player is the n-th to join the room.
			int humanIndex = 0;
			foreach (Player player in game.playerManager.players)
			{
				if (player.ai2 == null && ++humanIndex == room.actorNumber)
				{
					Player.me = player;
				}
			}
			isGameActive = true;
			Debug.LogFormat("GameNetworkManager.OnStartGame - actor: {0}, isHost: {1}, realPlayerCount: {2}, me: {3}", room.actorNumber, isHost, realPlayerCount, Player.me);
		}

		/// <summary>
		/// Sends a command to every player; it comes back with the tick it runs at.
		/// </summary>
		public void RecordUserCommand(UserCommand userCommand)
		{
			if (isHost)
			{
				ScheduleUserCommand(userCommand);
			}
			else
			{
				Send(MessageType.UserCommandRequest, 0, userCommand);
			}
		}

		/// <summary>
		/// The host gives the command its uid and a tick no peer has reached (clients run below mpMaxTick),
		/// announces it, then sends it to everyone.
		/// </summary>
		void ScheduleUserCommand(UserCommand userCommand)
		{
			Game game = Game.instance;
			game.RegisterUserCommand(userCommand);
			userCommand.timestamp = System.Math.Max(game.mpMaxTick, game.gameTick + 1);
			Send(MessageType.FutureUserCommand, userCommand.uid, userCommand.timestamp);
			game.RegisterFutureMultiplayerUserCommand(userCommand.uid, userCommand.timestamp);
			Send(MessageType.UserCommand, 0, userCommand);
			game.QueueMultiplayerUserCommand(userCommand);
		}

		public void RegisterTimingDesync()
		{
			Debug.LogError("RegisterTimingDesync - gameTick: " + Game.instance.gameTick + ", awaited command tick: " + Game.instance.GetMPNextFutureUserCommandTick());
		}

		public void SendClientSetupComplete()
		{
			Send(MessageType.ClientSetupComplete);
		}

		/// <summary>
		/// Sends the lobby's settings to the clients, with the scenario of a new scenario game (its file's
		/// text) and, for a loaded game, the save (header and game bytes).
		/// </summary>
		public void SendGameSetup(bool isLoadedGame)
		{
			SetupPlayerCount = 1;
			SaveGameManager saveGameManager = ResourceSingleton<SaveGameManager>.Instance;
			string scenarioJson = isLoadedGame || multiplayerGameSettings.scenarioGameType == ScenarioGame.Type.Random ? null : ResourceSingleton<ScenarioManager>.Instance.ToJson(ResourceSingleton<MultiplayerManager>.Instance.activeScenarioGame);
			byte[] buffer = new byte[(isLoadedGame ? saveGameManager.lastTempGameBufferLength : 0) + (scenarioJson != null ? Encoding.UTF8.GetByteCount(scenarioJson) : 0) + sendBuffer.Length];
			int offset = DataEncoder.Encode((byte)MessageType.GameSetup, buffer, 0);
			offset = DataEncoder.Encode(isLoadedGame, buffer, offset);
			offset = DataEncoder.EncodeObj(multiplayerGameSettings, buffer, offset);
			offset = DataEncoder.Encode(scenarioJson, buffer, offset);
			if (isLoadedGame)
			{
				offset = saveGameManager.EncodeSave(saveGame, buffer, offset);
			}
			room.Send(buffer, offset);
		}

		/// <summary>
		/// Tells the clients they may run up to tick + tickWindow, and returns that tick.
		/// </summary>
		public int SendGameTargetTick(int tick, int tickWindow)
		{
			Send(MessageType.TargetTick, tick + tickWindow);
			return tick + tickWindow;
		}

		void Send(MessageType type, int value0 = 0, int value1 = 0)
		{
			int offset = DataEncoder.Encode((byte)type, sendBuffer, 0);
			offset = DataEncoder.Encode(value0, sendBuffer, offset);
			offset = DataEncoder.Encode(value1, sendBuffer, offset);
			room.Send(sendBuffer, offset);
		}

		void Send(MessageType type, int value0, UserCommand userCommand)
		{
			int offset = DataEncoder.Encode((byte)type, sendBuffer, 0);
			offset = DataEncoder.Encode(value0, sendBuffer, offset);
			offset = DataEncoder.EncodeExtList(new List<UserCommand>() { userCommand }, sendBuffer, offset);
			room.Send(sendBuffer, offset);
		}

		void OnEvent(byte[] data)
		{
			Game game = Game.instance;
			int offset = DataEncoder.Decode(out byte type, data, 0);
			switch ((MessageType)type)
			{
				case MessageType.GameSetup:
					offset = DataEncoder.Decode(out bool isLoadedGame, data, offset);
					offset = DataEncoder.DecodeObj(out multiplayerGameSettings, data, offset);
					offset = DataEncoder.Decode(out string scenarioJson, data, offset);
					if (scenarioJson != null)
					{
						ResourceSingleton<MultiplayerManager>.Instance.activeScenarioGame = ResourceSingleton<ScenarioManager>.Instance.FromJson(scenarioJson);
					}
					saveGame = isLoadedGame ? ResourceSingleton<SaveGameManager>.Instance.DecodeSave(data, offset) : null;
					CoreManager.instance.NewGame();
					CoreManager.instance.StartCoroutine(RunGameCo(isLoadedGame, saveGame));
					return;
				case MessageType.ClientSetupComplete:
					SetupPlayerCount++;
					return;
				case MessageType.TargetTick:
					DataEncoder.Decode(out int tick, data, offset);
					game.RegisterTargetMultiplayerTick(tick);
					return;
				case MessageType.FutureUserCommand:
					offset = DataEncoder.Decode(out int uid, data, offset);
					DataEncoder.Decode(out int commandTick, data, offset);
					game.RegisterFutureMultiplayerUserCommand(uid, commandTick);
					return;
			}
			offset = DataEncoder.Decode(out int _, data, offset);
			DataEncoder.DecodeExtList(out List<UserCommand> userCommands, data, offset);
			if ((MessageType)type == MessageType.UserCommandRequest && isHost)
			{
				ScheduleUserCommand(userCommands[0]);
			}
			else if ((MessageType)type == MessageType.UserCommand)
			{
				game.QueueMultiplayerUserCommand(userCommands[0]);
			}
		}
	}
}
