using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Collects exceptions caught during the game tick so the tick can carry on; each one is logged
/// and kept for a bug report.
/// </summary>
public static class BugReportManager
{
	public static List<Exception> bugs = new List<Exception>();

	public static void RegisterBug(Exception e)
	{
		Debug.LogError("BUG REGISTERED - " + e);
		bugs.Add(e);
	}
}
