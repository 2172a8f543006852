/// <summary>
/// The actions an entity schedules for a later tick (EntityTimestampData.MarkNextTimestamp) and
/// handles in ProcessAction.
/// </summary>
public enum TimestampAction
{
	STRUCTURE_START_GROWTH,
	STRUCTURE_COMPLETE_GROWTH,
}
