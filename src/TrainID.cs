/// <summary>
/// The train types.
/// </summary>
public enum TrainID : byte
{
	Steam_Train,
}

public static class TrainIDExtensions
{
	/// <summary>
	/// Looks the type up in the codex under TRAIN by its byte value.
	/// </summary>
	public static TrainInfo ToInfo(this TrainID typeId)
	{
		return Game.instance.codex.GetInfo<TrainInfo>(EntityInfo.Type.TRAIN, (byte)typeId);
	}
}
