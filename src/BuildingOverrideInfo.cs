using System.Collections.Generic;

/// <summary>
/// Buildings a generated map presets for every player.
/// </summary>
public class BuildingOverrideInfo
{
	public List<BuildingOverrideBuildingInfo> overrideBuildings = new List<BuildingOverrideBuildingInfo>();
}
