/// <summary>
/// What lives in the water.
/// </summary>
public enum WaterContentID : byte
{
	Fish,
}
