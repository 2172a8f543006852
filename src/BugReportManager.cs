using System;
using UnityEngine;

/// <summary>
/// Collects exceptions caught during the game tick so the tick can carry on; each one is logged.
/// </summary>
public static class BugReportManager
{
	public static void RegisterBug(Exception e)
	{
		Debug.LogError("BUG REGISTERED - " + e);
	}
}
