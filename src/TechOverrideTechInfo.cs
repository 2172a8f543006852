/// <summary>
/// Presets how one tech starts on a generated map: Default or Researched. Serialise and Deserialise
/// read and write the tech first, then the preset, so both must keep that order.
/// </summary>
public class TechOverrideTechInfo : ISerialisable
{
	public enum TechPresetType
	{
		Default,
		Researched,
	}

	public TechID techTypeId;
	public TechPresetType presetType;
	public int Serialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.Encode(techTypeId, buffer, offset);
		offset = DataEncoder.Encode(presetType, buffer, offset);
		return offset;
	}

	public int Deserialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.Decode(out techTypeId, buffer, offset);
		offset = DataEncoder.Decode(out presetType, buffer, offset);
		return offset;
	}
}
