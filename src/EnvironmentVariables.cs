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
		throw new System.NotImplementedException("issue 3");
	}

	/// <summary>
	/// Applies the variables to the built world.
	/// </summary>
	public void Apply()
	{
		throw new System.NotImplementedException("issue 3");
	}

	/// <summary>
	/// Reads the current state of the world into the variables before they are saved.
	/// </summary>
	public void Refresh()
	{
		throw new System.NotImplementedException("issue 9");
	}

	public int Serialise(byte[] buffer, int offset)
	{
		throw new System.NotImplementedException("issue 9");
	}
}
