/// <summary>
/// A quantity a game is scored on (e.g. cash), shown against the players.
/// </summary>
public class ScenarioVictoryMeasurement : ISerialisable
{
	public ScenarioVictoryMeasurementId typeId;
	public int Serialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.Encode(typeId, buffer, offset);
		return offset;
	}

	public int Deserialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.Decode(out typeId, buffer, offset);
		return offset;
	}
}
