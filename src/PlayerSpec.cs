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
		offset = DataEncoder.Encode(name, buffer, offset);
		offset = DataEncoder.Encode(isAI, buffer, offset);
		return offset;
	}

	public int Deserialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.Decode(out name, buffer, offset);
		offset = DataEncoder.Decode(out isAI, buffer, offset);
		return offset;
	}

	public override string ToString()
	{
		return ReusableData.FormatString("PlayerSpec - name:{0}, isAI:{1}", name, isAI);
	}
}
