/// <summary>
/// A player's standing with the market traders; each level is described by a
/// TraderReputationLevelInfo.
/// </summary>
public enum TraderReputation
{
	Neutral,
	Friendly,
	Trusted,
}
