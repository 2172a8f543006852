using System.Collections.Generic;

/// <summary>
/// The market's prices and trader reputations in a game.
/// </summary>
public class MarketData : ISerialisable
{
	/// <summary>
	/// The reputation levels in rising order: the reputation amount each needs and its benefit.
	/// </summary>
	public List<TraderReputationLevelInfo> traderReputationLevelInfos = new List<TraderReputationLevelInfo>();

	public void OnCreation()
	{
		traderReputationLevelInfos = new List<TraderReputationLevelInfo>()
		{
			new TraderReputationLevelInfo() { reputation = TraderReputation.Neutral, amount = 0 },
			new TraderReputationLevelInfo() { reputation = TraderReputation.Friendly, amount = 100, tradeTerminalAllowanceIncrease = 1, benefitDescrStr = "+1 trade terminal allowance" },
			new TraderReputationLevelInfo() { reputation = TraderReputation.Trusted, amount = 300, tradeTerminalAllowanceIncrease = 2, benefitDescrStr = "+2 trade terminal allowance" },
		};
	}

	/// <summary>
	/// Each override level replaces the level of its reputation.
	/// </summary>
	public void ProcessOverrides(MarketOverrideInfo marketOverrideInfo)
	{
		foreach (TraderReputationLevelInfo levelInfo in marketOverrideInfo.traderReputationLevelInfos)
		{
			traderReputationLevelInfos[traderReputationLevelInfos.FindIndex((_level) => _level.reputation == levelInfo.reputation)] = levelInfo;
		}
	}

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
