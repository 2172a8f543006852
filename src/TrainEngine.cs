/// <summary>
/// The engine of a train, placed on a track facing a rotation.
/// </summary>
public class TrainEngine : Entity
{
	public TrainEngineID typeId
	{
		get { return (TrainEngineID)byteTypeId; }
		set { byteTypeId = (byte)value; }
	}

	public void OnCreation(Train train, Track initTrack, FloorIntVector2 initRotation)
	{
		throw new System.NotImplementedException("issue 5");
	}
}
