/// <summary>
/// The choices of a sandbox game's settings.
/// </summary>
public enum GameSettingAI
{
	/// <summary>
	/// CASUAL is the first member, so it has the value 0, which is also the value of an unset field
	/// of this type.
	/// </summary>
	CASUAL,
	NORMAL,
	HARD,
}

public enum GameSettingDLC1Enabled
{
	OFF,
	ON,
}

public enum GameSettingFogOfWar
{
	OFF,
	ON,
}

public enum GameSettingFreeConstruction
{
	OFF,
	ON,
}

public enum GameSettingFreeLandRoutes
{
	OFF,
	ON,
}

public enum GameSettingFreeResourceCreation
{
	OFF,
	ON,
}

public enum GameSettingMarket
{
	OFF,
	ON,
}

public enum GameSettingTechResearch
{
	DEFAULT,
	ALL,
}

public enum GameSettingTerritory
{
	/// <summary>
	/// Here DEFAULT is the value 0 and OFF is 1, the reverse of the OFF/ON settings, where OFF is
	/// 0.
	/// </summary>
	DEFAULT,
	OFF,
}

public enum GameSettingUnlimitedMonuments
{
	OFF,
	ON,
}

public enum GameSettingUnlimitedSpacePorts
{
	OFF,
	ON,
}

public enum GameSettingUnrestrictedElevatedRail
{
	OFF,
	ON,
}
