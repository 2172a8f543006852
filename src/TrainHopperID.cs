/// <summary>
/// The train hopper types.
/// </summary>
public enum TrainHopperID : byte
{
	Hopper,
}
