/*
 * Holds a scenario's victory conditions and writes them to, or reads them back from, a byte
 * buffer.
 */
using System.Collections.Generic;

/// <summary>
/// Victory conditions that are won together.
/// </summary>
public class ScenarioVictoryConditionGroup : ISerialisable
{
	public List<ScenarioVictoryCondition> conditions = new List<ScenarioVictoryCondition>();
	public int Serialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.EncodeList(conditions, buffer, offset);
		return offset;
	}

	public int Deserialise(byte[] buffer, int offset)
	{
		// The out parameter replaces the list, so the initial empty list is discarded.
		offset = DataEncoder.DecodeList(out conditions, buffer, offset);
		return offset;
	}
}
