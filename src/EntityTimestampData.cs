using UnityEngine;

/// <summary>
/// Lets an entity schedule one of its actions for a later tick; Game runs it through
/// Entity.ProcessAction when that tick comes.
/// </summary>
public class EntityTimestampData : EntityDataComponent
{
	public EntityTimestampData() : base(TypeID.Timestamp)
	{
	}

	/// <summary>
	/// Schedules the action ticksFromNow ticks ahead (rounded up, at least the next tick) and
	/// returns that tick.
	/// </summary>
	public int MarkNextTimestamp(int action, float ticksFromNow)
	{
		int tick = Game.instance.gameTick + System.Math.Max(1, Mathf.CeilToInt(ticksFromNow));
		Game.instance.MarkNextTimestamp(entity, tick, action);
		return tick;
	}
}
