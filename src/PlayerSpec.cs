/// <summary>
/// What a player slot of a new game holds, as chosen in the game setup (a generated map's players,
/// a multiplayer game's slots).
/// </summary>
public class PlayerSpec : ISerialisable
{
	public int Serialise(byte[] buffer, int offset)
	{
		throw new System.NotImplementedException("issue 9");
	}

	public int Deserialise(byte[] buffer, int offset)
	{
		throw new System.NotImplementedException("issue 9");
	}
}
