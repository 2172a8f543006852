using System.Collections.Generic;

/// <summary>
/// Changes a scenario or generated map makes to the market's defaults.
/// </summary>
public class MarketOverrideInfo : ISerialisable
{
	/// <summary>
	/// Levels that replace the default level of the same reputation.
	/// </summary>
	public List<TraderReputationLevelInfo> traderReputationLevelInfos = new List<TraderReputationLevelInfo>();
	public int Serialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.EncodeList(traderReputationLevelInfos, buffer, offset);
		return offset;
	}

	public int Deserialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.DecodeList(out traderReputationLevelInfos, buffer, offset);
		return offset;
	}
}
