using System.Collections.Generic;

/// <summary>
/// Techs a generated map presets for every player.
/// </summary>
public class TechOverrideInfo : ISerialisable
{
	public List<TechOverrideTechInfo> overrideTechs = new List<TechOverrideTechInfo>();
	public int Serialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.EncodeList(overrideTechs, buffer, offset);
		return offset;
	}

	public int Deserialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.DecodeList(out overrideTechs, buffer, offset);
		return offset;
	}
}
