using System.Collections.Generic;

/// <summary>
/// The core game's unit infos, built in code as Tracks.Get() builds the track pieces.
/// </summary>
public class Units
{
	public static List<UnitInfo> Get()
	{
		return new List<UnitInfo>()
		{
			new UnitInfo() { typeId = UnitID.CARRIER, type = EntityInfo.Type.UNIT, name = "Carrier", ticksPerTile = 5, processTicks = 10 },
			new UnitInfo() { typeId = UnitID.WORKER, type = EntityInfo.Type.UNIT, name = "Worker", ticksPerTile = 5, processTicks = 30 },
		};
	}
}
