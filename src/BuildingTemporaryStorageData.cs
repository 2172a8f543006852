using System.Collections.Generic;

/// <summary>
/// A storage building's imports: the buildings it takes items from (null when it has none).
/// </summary>
public class BuildingTemporaryStorageData : EntityDataComponent
{
	public HashSet<Building> importBuildingHash;

	public BuildingTemporaryStorageData() : base(TypeID.Building_Temporary_Storage)
	{
	}
}
