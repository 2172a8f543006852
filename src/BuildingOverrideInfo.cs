/*
 * Holds the list of per-building overrides and writes or reads it through DataEncoder as one
 * encoded list, returning the offset just past it.
 */
using System.Collections.Generic;

/// <summary>
/// Buildings a generated map presets for every player.
/// </summary>
public class BuildingOverrideInfo : ISerialisable
{
	public List<BuildingOverrideBuildingInfo> overrideBuildings = new List<BuildingOverrideBuildingInfo>();
	public int Serialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.EncodeList(overrideBuildings, buffer, offset);
		return offset;
	}

	public int Deserialise(byte[] buffer, int offset)
	{
		// The out parameter replaces overrideBuildings with the decoded list instead of adding to
		// it.
		offset = DataEncoder.DecodeList(out overrideBuildings, buffer, offset);
		return offset;
	}
}
