using System.Collections.Generic;

/// <summary>
/// A train: one engine pulling its hoppers along the tracks between stations.
/// </summary>
public class Train : Entity
{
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
		throw new System.NotImplementedException("issue 9");
	}

	/// <summary>
	/// The last load pass, run after the players and buildings have finished theirs.
	/// </summary>
	public void OnPostDeserialise2()
	{
		throw new System.NotImplementedException("issue 9");
	}

	public override int Serialise(byte[] buffer, int offset)
	{
		throw new System.NotImplementedException("issue 9");
	}

	public override int Deserialise(byte[] buffer, int offset)
	{
		throw new System.NotImplementedException("issue 9");
	}
#endregion
}
