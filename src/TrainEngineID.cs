/// <summary>
/// The train engine types.
/// </summary>
public enum TrainEngineID : byte
{
	Steam_Engine,
}
