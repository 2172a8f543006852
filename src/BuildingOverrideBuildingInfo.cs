public class BuildingOverrideBuildingInfo
{
	public enum BuildingPresetState
	{
		Default,
		Disabled,
	}

	public BuildingID buildingTypeId;
	public BuildingPresetState presetState;
}
