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
	/// Creates the players of a generated map from their specs, with the map's and the game's
	/// overrides applied.
	/// </summary>
	public void CreateRandomPlayers(List<PlayerSpec> playerSpecs, PlayerOverrideInfo playerOverrideInfo, PlayerOverridesInfo playerOverridesInfo)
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
			players[i].headquarters = game.CreateBuilding(BuildingID.Headquarters, Age.LEVEL_1, startLayer, FloorIntVector2.DEFAULT_ROTATION, false, 0, players[i], Building.State.ACTIVE, true, false);
		}
	}

	/// <summary>
	/// Creates the players a scenario defines. With isInitiatedAsAI the local player is handed to
	/// the AI.
	/// </summary>
	public void CreateScenarioPlayers(ScenarioData scenarioData, bool isInitiatedAsAI, SandboxGameSettings sandboxGameSettings, PlayerOverridesInfo playerOverridesInfo)
	{
		throw new System.NotImplementedException("issue 8");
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

	public int Serialise(byte[] buffer, int offset)
	{
		throw new System.NotImplementedException("issue 9");
	}

	public int Deserialise(byte[] buffer, int offset)
	{
		throw new System.NotImplementedException("issue 9");
	}

	/// <summary>
	/// First pass after loading, before any entity is linked.
	/// </summary>
	public void OnPrePostDeserialise()
	{
		throw new System.NotImplementedException("issue 9");
	}

	/// <summary>
	/// Second pass, after the floor is linked and before buildings are.
	/// </summary>
	public void OnPostDeserialise0()
	{
		throw new System.NotImplementedException("issue 9");
	}

	/// <summary>
	/// Last pass, after every entity and demand is linked.
	/// </summary>
	public void OnPostDeserialise()
	{
		throw new System.NotImplementedException("issue 9");
	}

	/// <summary>
	/// Repairs player timestamps loaded from older saves.
	/// </summary>
	public void OnTempFixTimestamps()
	{
		throw new System.NotImplementedException("issue 9");
	}

	#endregion
}
