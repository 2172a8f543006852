using System.Collections.Generic;

/// <summary>
/// Holds the game's players in gameId order and creates them at the start of a game.
/// </summary>
public class PlayerManager : ISerialisable
{
	public List<Player> players = new List<Player>();

	public int playerCount
	{
		get { return players.Count; }
	}

	/// <summary>
	/// The number of players an AI plays.
	/// </summary>
	public int aiPlayerCount
	{
		get
		{
			int count = 0;
			foreach (Player player in players)
			{
				if (player.ai2 != null)
				{
					count++;
				}
			}
			return count;
		}
	}

	#region Creation

	/// <summary>
	/// Creates the players from their specs, each with its headquarters on its start coord, facing its
	/// start rotation if given.
	/// </summary>
	public void CreateRandomPlayers(List<PlayerSpec> playerSpecs, PlayerOverrideInfo playerOverrideInfo, PlayerOverridesInfo playerOverridesInfo, List<FloorIntVector2> startRotations = null)
	{
		Game game = Game.instance;
		players.Clear();
		Player.me = null;
		for (int i = 0; i < playerSpecs.Count; i++)
		{
			Player player = new Player() { gameId = (byte)i, name = playerSpecs[i].name };
			if (playerSpecs[i].isAI)
				player.ai2 = new AI2();
			else if (Player.me == null)
				Player.me = player;
			if (game.codex.infoDict.TryGetValue(EntityInfo.Type.BUILDING, out Dictionary<byte, EntityInfo> buildingInfos))
			{
				foreach (EntityInfo info in buildingInfos.Values)
					player.buildingAvailabilityHash.Add(((BuildingInfo)info).typeId);
			}
			players.Add(player);
		}
		// Headquarters come once every player exists, on the start tiles the terrain chose.
		for (int i = 0; i < players.Count; i++)
		{
			FloorTileLayer startLayer = game.floorData.GetLandLayer(game.floorData.startCoords[i]);
			players[i].headquarters = game.CreateBuilding(BuildingID.Headquarters, Age.LEVEL_1, startLayer, startRotations != null ? startRotations[i] : FloorIntVector2.DEFAULT_ROTATION, false, 0, players[i], Building.State.ACTIVE, true, false);
		}
	}

	/// <summary>
	/// Creates the players a scenario defines. With isInitiatedAsAI the local player is handed to
	/// the AI.
	/// </summary>
	public void CreateScenarioPlayers(ScenarioData scenarioData, bool isInitiatedAsAI, SandboxGameSettings sandboxGameSettings, PlayerOverridesInfo playerOverridesInfo)
	{
		Game game = Game.instance;
		List<ScenarioPlayer> scenarioPlayers = new List<ScenarioPlayer>();
		foreach (ScenarioTeam team in scenarioData.teams)
			scenarioPlayers.AddRange(team.players);
		int teamPlayerCount = scenarioPlayers.Count;
		scenarioPlayers.AddRange(scenarioData.players);
		// The first playable slots (any team player, or a loose one marked isPlayer) go to the people: the local
		// player, or the multiplayer lobby's humans in join order; an AI plays the rest.
		int humanCount = game.multiplayerGameSettings != null ? System.Math.Max(1, game.multiplayerGameSettings.playerSpecs.FindAll((_ps) => !_ps.isAI).Count) : 1;
		List<PlayerSpec> playerSpecs = new List<PlayerSpec>();
		for (int i = 0; i < scenarioPlayers.Count; i++)
		{
			bool isHuman = humanCount > 0 && (i < teamPlayerCount || scenarioPlayers[i].isPlayer);
			humanCount -= isHuman ? 1 : 0;
			playerSpecs.Add(new PlayerSpec() { name = "Player " + (i + 1), isAI = !isHuman });
		}
		// The start markers make way for the headquarters built where they stood, facing their way.
		List<FloorIntVector2> startRotations = scenarioPlayers.ConvertAll((_sp) => _sp.GetStartMarker().occupierData.rotation);
		foreach (Utility utility in game.utilities.FindAll((_u) => _u.typeId == UtilityID.Scenario_Player_Start_Marker))
			game.DestroyUtility(utility);
		game.floorData.startCoords = scenarioPlayers.ConvertAll((_sp) => _sp.hqStartingLayerRef.coord);
		CreateRandomPlayers(playerSpecs, null, playerOverridesInfo, startRotations);
		if (isInitiatedAsAI)
			Player.me.ai2 = new AI2();
	}

	public void OnStartGame()
	{
		UnityEngine.Debug.Log("PlayerManager.OnStartGame - players: " + players.PrintList() + ", me: " + Player.me);
	}

	/// <summary>
	/// Set once the game's tick limit is reached.
	/// </summary>
	public bool isTimeUp;

	/// <summary>
	/// Called once when the game's tick limit is reached.
	/// </summary>
	public void RegisterTimeUp()
	{
		isTimeUp = true;
		UnityEngine.Debug.Log("RegisterTimeUp - tick: " + Game.instance.gameTick);
	}

	#endregion

	#region Serialisation

	byte ppMeGameId = 255;

	/// <summary>
	/// The player with that gameId: Player.noone for 254, null when there is none (255).
	/// </summary>
	public Player GetPlayer(byte gameId)
	{
		return gameId == Player.noone.gameId ? Player.noone : players.Find(_player => _player.gameId == gameId);
	}

	public int Serialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.EncodeList(players, buffer, offset);
		offset = DataEncoder.Encode(Player.me != null ? Player.me.gameId : (byte)255, buffer, offset);
		offset = DataEncoder.Encode(isTimeUp, buffer, offset);
		return offset;
	}

	public int Deserialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.DecodeList(out players, buffer, offset);
		offset = DataEncoder.Decode(out ppMeGameId, buffer, offset);
		offset = DataEncoder.Decode(out isTimeUp, buffer, offset);
		return offset;
	}

	/// <summary>
	/// First pass after loading, before any entity is linked.
	/// </summary>
	public void OnPrePostDeserialise()
	{
		Player.me = GetPlayer(ppMeGameId);
	}

	/// <summary>
	/// Second pass, after the floor is linked and before buildings are.
	/// </summary>
	public void OnPostDeserialise0()
	{
		// Fog of war seen before the save is seen again.
		foreach (FloorTile tile in Game.instance.floorData.tiles)
		{
			foreach (Player player in players)
			{
				if (tile.GetFogOfWar(player) == FloorTile.FogOfWar.VISIBLE)
					player.visibleTileHash.Add(tile);
			}
		}
	}

	/// <summary>
	/// Last pass, after every entity and demand is linked.
	/// </summary>
	public void OnPostDeserialise()
	{
		foreach (Player player in players)
			player.headquarters = Game.instance.GetEntityByUId<Building>(player.ppHeadquartersUId);
	}

	/// <summary>
	/// Repairs player timestamps loaded from older saves.
	/// </summary>
	public void OnTempFixTimestamps()
	{
		// Timestamps of players that are gone are dropped.
		foreach (List<PlayerActionTimestamp> timestamps in Game.instance.playerActionTimestampDict.Values)
			timestamps.RemoveAll(_timestamp => _timestamp.player == null);
	}

	#endregion
}
