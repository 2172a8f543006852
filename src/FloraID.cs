/// <summary>
/// The flora types: trees, decorations, rocks, runestones, crashed colony ships and mountain mines.
/// </summary>
public enum FloraID : byte
{
	Oak,
	Rock_Small,
	Small_Runestone,
	Large_Runestone,
	Crashed_Colony_Ship,
	MOUNTAIN_NATURAL_RESOURCE_MINE_3_3_A,
}

public static class FloraIDExtensions
{
	public static FloraInfo ToInfo(this FloraID typeId)
	{
		return Game.instance.codex.GetInfo<FloraInfo>(EntityInfo.Type.FLORA, (byte)typeId);
	}
}
