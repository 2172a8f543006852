/*
 * Holds the specs from which BuildingTrainStationData.platforms builds one platform each; the
 * specs are encoded before the base info's fields and decoded in that same order.
 */
using System.Collections.Generic;

/// <summary>
/// A train station's platforms.
/// </summary>
public class BuildingTrainStationDataInfo : EntityDataComponentInfo
{
	public List<TrainPlatformGroupSpec> platformGroupSpecs = new List<TrainPlatformGroupSpec>();

	public BuildingTrainStationDataInfo()
	{
		// This tag lets GetCompInfo find the info by Building_Train_Station.
		typeId = EntityDataComponent.TypeID.Building_Train_Station;
	}

	public override int Serialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.EncodeList(platformGroupSpecs, buffer, offset);
		return base.Serialise(buffer, offset);
	}

	public override int Deserialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.DecodeList(out platformGroupSpecs, buffer, offset);
		return base.Deserialise(buffer, offset);
	}
}
