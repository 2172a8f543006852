using System.Collections.Generic;

public class Trains
{
	/// <summary>
	/// Builds a fresh list of every train type on each call.
	/// </summary>
	public static List<TrainInfo> Get()
	{
		List<TrainInfo> infos = new List<TrainInfo>();

		// A platform takes the engine, one free track and then a hopper on each further track.
		infos.Add(new TrainInfo() { typeId = TrainID.Steam_Train, type = EntityInfo.Type.TRAIN, name = "Steam Train", engineId = TrainEngineID.Steam_Engine, hopperId = TrainHopperID.Hopper, amountOfHoppers = 2 });

		return infos;
	}
}
