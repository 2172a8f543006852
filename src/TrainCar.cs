/// <summary>
/// A car of a train (its engine or a hopper), placed on a track facing a rotation.
/// </summary>
public class TrainCar : Entity
{
	/// <summary>
	/// The train and track uids read by Deserialise; they are kept until OnPostDeserialise turns
	/// them back into entity links.
	/// </summary>
	int ppTrainUId, ppCurrentTrackUId;

	public Train train;
	public Track currentTrack;
	public FloorIntVector2 rotation;

	/// <summary>
	/// The car takes its owner from train.ownerData, so train must already have its owner data
	/// (Train.OnCreation adds it) before any car is made for it.
	/// </summary>
	public void OnCreation(Train train, Track initTrack, FloorIntVector2 initRotation)
	{
		this.train = train;
		currentTrack = initTrack;
		rotation = initRotation;
		AddDataComponent(new EntityOwnerData() { owner = train.ownerData.owner });
	}

	public override string ToString()
	{
		return "{0}[{1}] on {2}".FormatString(GetType().Name, uid, currentTrack);
	}

	/// <summary>
	/// Runs the base pass first, then resolves both uids through Game.instance.
	/// </summary>
	public override void OnPostDeserialise()
	{
		base.OnPostDeserialise();
		train = Game.instance.GetEntityByUId<Train>(ppTrainUId);
		currentTrack = Game.instance.GetEntityByUId<Track>(ppCurrentTrackUId);
	}

	/// <summary>
	/// Writes train, track, rotation and then the base data; Deserialise reads them back in this
	/// same order, so both must change together.
	/// </summary>
	public override int Serialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.EncodeEntity(train, buffer, offset);
		offset = DataEncoder.EncodeEntity(currentTrack, buffer, offset);
		offset = DataEncoder.EncodeObj(rotation, buffer, offset);
		return base.Serialise(buffer, offset);
	}

	public override int Deserialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.Decode(out ppTrainUId, buffer, offset);
		offset = DataEncoder.Decode(out ppCurrentTrackUId, buffer, offset);
		offset = DataEncoder.DecodeObj(out rotation, buffer, offset);
		return base.Deserialise(buffer, offset);
	}
}
