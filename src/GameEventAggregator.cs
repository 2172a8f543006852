using UnityEngine;

/// <summary>
/// Broadcasts named game events (e.g. "meBuildingCreationStarted") to whatever listens for them,
/// such as tutorials. Nothing listens here, so each event is logged.
/// </summary>
public static class GameEventAggregator
{
	public static void Emit(string eventName)
	{
		Debug.Log("GameEvent: " + eventName);
	}
}
