/// <summary>
/// A hopper (goods car) of a train, placed on a track facing a rotation.
/// </summary>
public class TrainHopper : Entity
{
	public TrainHopperID typeId
	{
		get { return (TrainHopperID)byteTypeId; }
		set { byteTypeId = (byte)value; }
	}

	public void OnCreation(Train train, Track initTrack, FloorIntVector2 initRotation)
	{
		throw new System.NotImplementedException("issue 5");
	}
}
