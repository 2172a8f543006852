using System.Collections.Generic;

/// <summary>
/// A train station's platforms.
/// </summary>
public class BuildingTrainStationDataInfo : EntityDataComponentInfo
{
	public List<TrainPlatformGroupSpec> platformGroupSpecs = new List<TrainPlatformGroupSpec>();

	public BuildingTrainStationDataInfo()
	{
		typeId = EntityDataComponent.TypeID.Building_Train_Station;
	}
}
