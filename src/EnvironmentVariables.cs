/// <summary>
/// World-wide conditions of the game, such as fog of war, saved with the game and applied to the
/// world once it is built.
/// </summary>
public class EnvironmentVariables
{
	bool isFogOfWar;

	public void SetFogOfWar(bool isOn)
	{
		isFogOfWar = isOn;
	}

	public bool IsFogWar()
	{
		return isFogOfWar;
	}

	/// <summary>
	/// Whether the fog of war is lifted from the given player's territory.
	/// </summary>
	public bool IsPlayerTerritoryVisible(Player player)
	{
		return player.gameplayState == GameplayState.NORMAL_PLAY;
	}

	/// <summary>
	/// Applies the variables to the built world.
	/// </summary>
	public void Apply()
	{
		Game.instance.isFogOfWar = isFogOfWar;
	}

	/// <summary>
	/// Reads the current state of the world into the variables before they are saved.
	/// </summary>
	public void Refresh()
	{
		isFogOfWar = Game.instance.isFogOfWar;
	}

	public int Serialise(byte[] buffer, int offset)
	{
		return DataEncoder.Encode(isFogOfWar, buffer, offset);
	}

	public int Deserialise(byte[] buffer, int offset)
	{
		return DataEncoder.Decode(out isFogOfWar, buffer, offset);
	}
}
