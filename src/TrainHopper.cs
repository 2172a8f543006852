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

	public Train train;
	public Track currentTrack;
	public FloorIntVector2 rotation;

	public void OnCreation(Train train, Track initTrack, FloorIntVector2 initRotation)
	{
		this.train = train;
		currentTrack = initTrack;
		rotation = initRotation;
		AddDataComponent(new EntityOwnerData() { owner = train.ownerData.owner });
	}

	public override string ToString()
	{
		return "TrainHopper[{0}] on {1}".FormatString(uid, currentTrack);
	}
}
