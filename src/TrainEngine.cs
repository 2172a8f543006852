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
		return "TrainEngine[{0}] on {1}".FormatString(uid, currentTrack);
	}
}
