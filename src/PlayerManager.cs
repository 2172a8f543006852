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
		throw new System.NotImplementedException("issue 3");
	}

	/// <summary>
	/// Creates the players a scenario defines. With isInitiatedAsAI the local player is handed to
	/// the AI.
	/// </summary>
	public void CreateScenarioPlayers(ScenarioData scenarioData, bool isInitiatedAsAI, SandboxGameSettings sandboxGameSettings, PlayerOverridesInfo playerOverridesInfo)
	{
		throw new System.NotImplementedException("issue 3");
	}

	public void OnStartGame()
	{
		throw new System.NotImplementedException("issue 3");
	}

	/// <summary>
	/// Called once when the game's tick limit is reached.
	/// </summary>
	public void RegisterTimeUp()
	{
		throw new System.NotImplementedException("issue 6");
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
