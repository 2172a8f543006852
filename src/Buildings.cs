using System.Collections.Generic;

/// <summary>
/// The core game's and the DLC's building infos, built in code as Tracks.Get() builds the track
/// pieces. Base offsets are relative to the base origin, one tile behind the entrance (+y).
/// </summary>
public class Buildings
{
	/// <summary>
	/// Builds a fresh list of the core buildings on each call.
	/// </summary>
	public static List<BuildingInfo> Get()
	{
		List<BuildingInfo> infos = new List<BuildingInfo>();
		infos.Add(Create(BuildingID.Headquarters, 3, 3));
		infos.Add(Create(BuildingID.Colony_Ship, 3, 3));
		infos.Add(Create(BuildingID.Harbour, 2, 2, new ItemAmount() { itemTypeId = ItemID.Wood, amount = 4 }));
		// The large harbour stands on the shore with a pier on the water behind its middle.
		BuildingInfo harbourLarge = Create(BuildingID.Harbour_Large, 3, 3, new ItemAmount() { itemTypeId = ItemID.Wood, amount = 6 }, new ItemAmount() { itemTypeId = ItemID.Stone, amount = 2 });
		harbourLarge.baseOffsets.Add(new BuildingBaseOffset() { coord = new FloorIntVector2(0, -3), isOccupy = false, isPassable = true, doesNeedUnoccupied = false, isOwnedTerritoryRequired = false,
			requirements = new List<Requirement>() { new Requirement() { type = Requirement.Type.Terrain_Type, targetId = (int)FloorTileLayer.Type.WATER } },
			layerTypeToCreate = FloorTileLayer.Type.PIER, structureToCreate = StructureID.Pier, inaccessibleDirections = new List<FloorIntVector2>() { FloorIntVector2.EAST, FloorIntVector2.WEST } });
		infos.Add(harbourLarge);
		// The forester plants up to 4 tree fields around it; its one worker harvests them.
		BuildingInfo forester = Create(BuildingID.Forester, 1, 1, new ItemAmount() { itemTypeId = ItemID.Wood, amount = 2 });
		forester.compInfos.Add(new BuildingStructuresDataInfo() { maxStructuresPlaced = 4 });
		forester.workerCount = 1;
		infos.Add(forester);
		// The train station's platform track runs along its back, one tile behind its 2 back tiles.
		// The back row is the platform: levelled with the station but left free for platform layers.
		BuildingInfo trainStation = Create(BuildingID.Train_Station, 4, 2, new ItemAmount() { itemTypeId = ItemID.Stone, amount = 4 });
		trainStation.baseOffsets.FindAll(_offset => _offset.coord.y == -1).ForEach(_offset => _offset.isOccupy = false);
		trainStation.compInfos.Add(new BuildingTrainStationDataInfo() { platformGroupSpecs = new List<TrainPlatformGroupSpec>() { new TrainPlatformGroupSpec() { offsets = trainStation.baseOffsets.FindAll(_offset => _offset.coord.y == -1).ConvertAll(_offset => _offset.coord), platformDir = FloorIntVector2.SOUTH } } });
		trainStation.compInfos.Add(new BuildingStructuresDataInfo() { maxStructuresPlaced = 8 });
		infos.Add(trainStation);
		infos.Add(Create(BuildingID.Space_Port, 2, 2, new ItemAmount() { itemTypeId = ItemID.Stone, amount = 4 }));
		infos.Add(Create(BuildingID.Space_Port_Large, 3, 3, new ItemAmount() { itemTypeId = ItemID.Stone, amount = 8 }));
		infos.Add(Create(BuildingID.Woodcutter, 1, 1, new ItemAmount() { itemTypeId = ItemID.Wood, amount = 2 }, new ItemAmount() { itemTypeId = ItemID.Stone, amount = 1 }));

		// The shaft mine stands against a mountain mine; its entrance tile is two tiles in front of
		// the mine's origin.
		BuildingInfo shaftMine = Create(BuildingID.Shaft_Mine, 1, 1, new ItemAmount() { itemTypeId = ItemID.Wood, amount = 3 });
		shaftMine.compInfos.Add(new BuildingProductionMountainMineDataInfo() { entranceTileOffset = new FloorIntVector2(0, -2) });
		shaftMine.baseOffsets[0].requirements.Add(new Requirement() { type = Requirement.Type.Mountain_Mine_Occupier });
		infos.Add(shaftMine);
		return infos;
	}

	/// <summary>
	/// Builds a fresh list of the buildings the "**Core_DLC_1" content adds.
	/// </summary>
	public static List<BuildingInfo> GetDLC1()
	{
		return new List<BuildingInfo>() { Create(BuildingID.Floating_Watchtower, 1, 1, new ItemAmount() { itemTypeId = ItemID.Wood, amount = 3 }) };
	}

	/// <summary>
	/// A building of width × depth tiles behind its entrance, centred on the entrance line; no costs
	/// means it starts active.
	/// </summary>
	static BuildingInfo Create(BuildingID typeId, int width, int depth, params ItemAmount[] costs)
	{
		BuildingInfo info = new BuildingInfo() { typeId = typeId, type = EntityInfo.Type.BUILDING, name = typeId.ToString().Replace('_', ' ') };
		for (int x = -(width - 1) / 2; x <= width / 2; x++)
		{
			for (int y = 0; y > -depth; y--)
			{
				info.baseOffsets.Add(new BuildingBaseOffset() { coord = new FloorIntVector2(x, y) });
			}
		}
		info.compInfos.Add(new BuildingConstructionDataInfo() { costs = new List<ItemAmount>(costs) });
		return info;
	}
}
