/// <summary>
/// Debug log entries the game keeps (Game.AddCustomLog) and saves with its custom logs.
/// </summary>
public class DebugGameCustomLogCommand
{
	public enum EntryType
	{
		CreateBuilding,
	}

	public class Entry
	{
		public EntryType type;
		public int uid;

		public override string ToString()
		{
			return ReusableData.FormatString("{0} - uid:{1}", type, uid);
		}
	}
}
