/// <summary>
/// The actions an entity schedules for a later tick (EntityTimestampData.MarkNextTimestamp) and
/// handles in ProcessAction.
/// </summary>
public enum TimestampAction
{
	STRUCTURE_START_GROWTH,
	STRUCTURE_COMPLETE_GROWTH,
	/// <summary>
	/// A unit steps to the next tile of its path.
	/// </summary>
	UNIT_MOVE,
	/// <summary>
	/// A unit finishes its work step (e.g. a harvest).
	/// </summary>
	UNIT_COMPLETE_PROCESS,
}
