/// <summary>
/// A kind of train: its engine and how many hoppers of which kind it pulls.
/// </summary>
public class TrainInfo : EntityInfo
{
	public TrainID typeId;

	/// <summary>
	/// The number of hoppers a train of this kind pulls; Trains.Get sets 2 for the steam train.
	/// </summary>
	public int amountOfHoppers;
	public TrainEngineID engineId;
	public TrainHopperID hopperId;

#region Overrides
	public override byte byteTypeId
	{
		get => (byte)typeId;
		set => typeId = (TrainID)value;
	}

	/// <summary>
	/// Both enum ids are written as full ints, not bytes, ahead of the base data.
	/// </summary>
	public override int Serialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.Encode(amountOfHoppers, buffer, offset);
		offset = DataEncoder.Encode((int)engineId,   buffer, offset);
		offset = DataEncoder.Encode((int)hopperId,   buffer, offset);

		return base.Serialise(buffer, offset);
	}

	public override int Deserialise(byte[] buffer, int offset)
	{
		// The one scratch int takes each enum in turn, since each must be decoded as an int and
		// then cast back.
		int value;
		offset = DataEncoder.Decode(out amountOfHoppers, buffer, offset);
		offset = DataEncoder.Decode(out value, buffer, offset);
		engineId = (TrainEngineID)value;
		offset = DataEncoder.Decode(out value, buffer, offset);
		hopperId = (TrainHopperID)value;

		return base.Deserialise(buffer, offset);
	}
#endregion
}
