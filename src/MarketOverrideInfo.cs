using System.Collections.Generic;

/// <summary>
/// Changes a scenario or generated map makes to the market's defaults.
/// </summary>
public class MarketOverrideInfo
{
	/// <summary>
	/// Levels that replace the default level of the same reputation.
	/// </summary>
	public List<TraderReputationLevelInfo> traderReputationLevelInfos = new List<TraderReputationLevelInfo>();
}
