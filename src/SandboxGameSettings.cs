/// <summary>
/// The settings a sandbox game is started with, and the map generation settings when it is played
/// on a generated map (null when it is played on a scenario).
/// </summary>
public class SandboxGameSettings : ISerialisable
{
	/// <summary>
	/// AI and market start at NORMAL and ON; every other setting starts at its type's default value
	/// unless set.
	/// </summary>
	public GameSettingAI aiSetting = GameSettingAI.NORMAL;
	public GameSettingDLC1Enabled dlc1EnabledSetting;
	public GameSettingFogOfWar fogOfWarSetting;
	public GameSettingFreeConstruction freeConstructionSetting;
	public GameSettingFreeLandRoutes freeLandRoutesSetting;
	public GameSettingFreeResourceCreation freeResourceCreation;
	public GameSettingMarket marketSetting = GameSettingMarket.ON;
	public GameSettingTechResearch techResearchSetting;
	public GameSettingTerritory territorySetting;
	public GameSettingUnlimitedMonuments unlimitedMonumentsSetting;
	public GameSettingUnlimitedSpacePorts unlimitedSpacePortsSetting;
	public GameSettingUnrestrictedElevatedRail unrestrictedElevatedRail;
	public MapGenerationSettings mapGenerationSettings;

	/// <summary>
	/// Writes the twelve settings in declaration order, then the map generation settings. The order
	/// is the format: Deserialise reads the same fields in the same order with no version check, so
	/// adding, removing or moving a setting means changing both methods the same way, and it
	/// changes how earlier bytes are read.
	/// </summary>
	public int Serialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.Encode(aiSetting, buffer, offset);
		offset = DataEncoder.Encode(dlc1EnabledSetting, buffer, offset);
		offset = DataEncoder.Encode(fogOfWarSetting, buffer, offset);
		offset = DataEncoder.Encode(freeConstructionSetting, buffer, offset);
		offset = DataEncoder.Encode(freeLandRoutesSetting, buffer, offset);
		offset = DataEncoder.Encode(freeResourceCreation, buffer, offset);
		offset = DataEncoder.Encode(marketSetting, buffer, offset);
		offset = DataEncoder.Encode(techResearchSetting, buffer, offset);
		offset = DataEncoder.Encode(territorySetting, buffer, offset);
		offset = DataEncoder.Encode(unlimitedMonumentsSetting, buffer, offset);
		offset = DataEncoder.Encode(unlimitedSpacePortsSetting, buffer, offset);
		offset = DataEncoder.Encode(unrestrictedElevatedRail, buffer, offset);
		// The map generation settings go through EncodeObj, unlike the settings above, and
		// DecodeObj reads them back.
		offset = DataEncoder.EncodeObj(mapGenerationSettings, buffer, offset);
		return offset;
	}

	/// <summary>
	/// Returns the offset just past the map generation settings, so a caller can read on from
	/// there.
	/// </summary>
	public int Deserialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.Decode(out aiSetting, buffer, offset);
		offset = DataEncoder.Decode(out dlc1EnabledSetting, buffer, offset);
		offset = DataEncoder.Decode(out fogOfWarSetting, buffer, offset);
		offset = DataEncoder.Decode(out freeConstructionSetting, buffer, offset);
		offset = DataEncoder.Decode(out freeLandRoutesSetting, buffer, offset);
		offset = DataEncoder.Decode(out freeResourceCreation, buffer, offset);
		offset = DataEncoder.Decode(out marketSetting, buffer, offset);
		offset = DataEncoder.Decode(out techResearchSetting, buffer, offset);
		offset = DataEncoder.Decode(out territorySetting, buffer, offset);
		offset = DataEncoder.Decode(out unlimitedMonumentsSetting, buffer, offset);
		offset = DataEncoder.Decode(out unlimitedSpacePortsSetting, buffer, offset);
		offset = DataEncoder.Decode(out unrestrictedElevatedRail, buffer, offset);
		offset = DataEncoder.DecodeObj(out mapGenerationSettings, buffer, offset);
		return offset;
	}

	/// <summary>
	/// Shows only AI, market, territory, fog of war and tech research, plus mapGen as a bool: False
	/// when mapGenerationSettings is null, True otherwise, never its contents.
	/// </summary>
	public override string ToString()
	{
		return ReusableData.FormatString("SandboxGameSettings - ai:{0}, market:{1}, territory:{2}, fogOfWar:{3}, techResearch:{4}, mapGen:{5}",
										 aiSetting, marketSetting, territorySetting, fogOfWarSetting, techResearchSetting, mapGenerationSettings != null);
	}
}
