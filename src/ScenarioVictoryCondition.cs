/// <summary>
/// One goal of a scenario, for one difficulty (e.g. a cash balance of amount on HARD).
/// </summary>
public class ScenarioVictoryCondition : ISerialisable
{
	public ScenarioVictoryID typeId;
	public ScenarioDifficulty difficulty;
	public int amount;
	public int Serialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.Encode(typeId, buffer, offset);
		offset = DataEncoder.Encode(difficulty, buffer, offset);
		offset = DataEncoder.Encode(amount, buffer, offset);
		return offset;
	}

	public int Deserialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.Decode(out typeId, buffer, offset);
		offset = DataEncoder.Decode(out difficulty, buffer, offset);
		offset = DataEncoder.Decode(out amount, buffer, offset);
		return offset;
	}
}
