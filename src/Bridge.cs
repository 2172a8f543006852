/// <summary>
/// A track bridge, with its own bridge layers above the land. A supported bridge stands on
/// pillars, so nothing can pass beneath it.
/// </summary>
public class Bridge : Entity
{
	public bool isSupported;

#region Overrides
	public override int Serialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.Encode(isSupported, buffer, offset);
		return base.Serialise(buffer, offset);
	}

	public override int Deserialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.Decode(out isSupported, buffer, offset);
		return base.Deserialise(buffer, offset);
	}
#endregion
}
