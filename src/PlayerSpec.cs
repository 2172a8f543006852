/// <summary>
/// What a player slot of a new game holds, as chosen in the game setup (a generated map's players,
/// a multiplayer game's slots).
/// </summary>
public class PlayerSpec : ISerialisable
{
	public string name = "";
	/// <summary>
	/// An AI plays the slot; otherwise a human does (the first human is the local player).
	/// </summary>
	public bool isAI;

	public int Serialise(byte[] buffer, int offset)
	{
		throw new System.NotImplementedException("issue 9");
	}

	public int Deserialise(byte[] buffer, int offset)
	{
		throw new System.NotImplementedException("issue 9");
	}

	public override string ToString()
	{
		return ReusableData.FormatString("PlayerSpec - name:{0}, isAI:{1}", name, isAI);
	}
}
