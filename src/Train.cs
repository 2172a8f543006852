using System.Collections.Generic;

/// <summary>
/// A train: one engine pulling its hoppers along the tracks between stations.
/// </summary>
public class Train : Entity
{
	int ppEngineUId, ppDockedStationUId;
	int[] ppHopperUIds;

	public TrainID typeId
	{
		get { return (TrainID)byteTypeId; }
		set { byteTypeId = (byte)value; }
	}

	public TrainEngine engine;
	public List<TrainHopper> hoppers = new List<TrainHopper>();

	/// <summary>
	/// The station the train is docked at, or null while it is out.
	/// </summary>
	public Building dockedStation;

	public void OnCreation(Player owner)
	{
		AddDataComponent(new EntityOwnerData() { owner = owner });
	}

	public void SetEngine(TrainEngine trainEngine)
	{
		engine = trainEngine;
	}

	/// <summary>
	/// Hoppers are kept in the order they are added, the first one nearest the engine.
	/// </summary>
	public void AddHopper(TrainHopper trainHopper)
	{
		hoppers.Add(trainHopper);
	}

	public void DockAtStation(Building station)
	{
		dockedStation = station;
		station.trainStationData.dockedTrains.Add(this);
	}

	/// <summary>
	/// A destroyed train leaves its station and takes its engine and hoppers with it.
	/// </summary>
	protected override void OnDestroy()
	{
		if(dockedStation != null)
		{
			dockedStation.trainStationData.dockedTrains.Remove(this);
			dockedStation = null;
		}
		if(engine != null)
		{
			Game.instance.DestroyTrainEngine(engine);
		}
		foreach(TrainHopper hopper in hoppers)
		{
			Game.instance.DestroyTrainHopper(hopper);
		}
		base.OnDestroy();
	}

#region Overrides
	public override string ToString()
	{
		return "Train[{0}] {1} engine:{2} hoppers:{3}".FormatString(uid, typeId, engine, hoppers.PrintList());
	}

	public override void OnPostDeserialise()
	{
		base.OnPostDeserialise();
		engine = Game.instance.GetEntityByUId<TrainEngine>(ppEngineUId);
		hoppers = Game.instance.GetEntitiesByUIds<TrainHopper>(ppHopperUIds);
		dockedStation = Game.instance.GetEntityByUId<Building>(ppDockedStationUId);
	}

	/// <summary>
	/// The last load pass, run after the players and buildings have finished theirs.
	/// </summary>
	public void OnPostDeserialise2()
	{
		// The station lists its docked trains itself (BuildingTrainStationData), so nothing is left to link.
	}

	public override int Serialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.EncodeEntity(engine, buffer, offset);
		offset = DataEncoder.EncodeEntities(hoppers, buffer, offset);
		offset = DataEncoder.EncodeEntity(dockedStation, buffer, offset);
		return base.Serialise(buffer, offset);
	}

	public override int Deserialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.Decode(out ppEngineUId, buffer, offset);
		offset = DataEncoder.DecodeEntities(out ppHopperUIds, buffer, offset);
		offset = DataEncoder.Decode(out ppDockedStationUId, buffer, offset);
		return base.Deserialise(buffer, offset);
	}
#endregion
}
