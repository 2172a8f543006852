/// <summary>
/// A station platform layer: heightOffset is how far its top sits above the top of the track
/// beside it.
/// </summary>
public class TrainPlatformInfo : StructureInfo
{
	public int heightOffset;

#region Overrides
	public override int Serialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.Encode(heightOffset, buffer, offset);

		return base.Serialise(buffer, offset);
	}

	public override int Deserialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.Decode(out heightOffset, buffer, offset);

		return base.Deserialise(buffer, offset);
	}
#endregion
}
