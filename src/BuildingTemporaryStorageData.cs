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

	int[] ppImportBuildingUIds;

	public override int Serialise(byte[] buffer, int offset)
	{
		return DataEncoder.EncodeEntities(importBuildingHash, buffer, offset);
	}

	public override int Deserialise(byte[] buffer, int offset)
	{
		return DataEncoder.DecodeEntities(out ppImportBuildingUIds, buffer, offset);
	}

	public override void OnPostDeserialise()
	{
		importBuildingHash = ppImportBuildingUIds != null ? new HashSet<Building>(Game.instance.GetEntitiesByUIds<Building>(ppImportBuildingUIds)) : null;
	}
}
