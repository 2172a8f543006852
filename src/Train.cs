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

	public void OnCreation(Player owner)
	{
		throw new System.NotImplementedException("issue 5");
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
		throw new System.NotImplementedException("issue 5");
	}

#region Overrides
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
