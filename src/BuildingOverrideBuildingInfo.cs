/// <summary>
/// One building type paired with a preset state, Default or Disabled; Deserialise reads the type
/// and then the state, the same order Serialise writes them, so both must change together.
/// </summary>
public class BuildingOverrideBuildingInfo : ISerialisable
{
	public enum BuildingPresetState
	{
		Default,
		Disabled,
	}

	public BuildingID buildingTypeId;
	public BuildingPresetState presetState;
	public int Serialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.Encode(buildingTypeId, buffer, offset);
		offset = DataEncoder.Encode(presetState, buffer, offset);
		return offset;
	}

	public int Deserialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.Decode(out buildingTypeId, buffer, offset);
		offset = DataEncoder.Decode(out presetState, buffer, offset);
		return offset;
	}
}
