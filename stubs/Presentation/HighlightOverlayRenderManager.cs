// Stand-in for the game's presentation layer (the highlight overlay renderer): hands out the overlay groups input states draw tile highlights into.
using System.Collections.Generic;

public class HighlightOverlayRenderManager
{
	/// <summary>
	/// The groups handed out and not released yet.
	/// </summary>
	public List<HighlightOverlayGroup> activeGroups = new List<HighlightOverlayGroup>();

	public HighlightOverlayGroup GetOverlayGroup(int priority)
	{
		HighlightOverlayGroup group = new HighlightOverlayGroup(priority);
		activeGroups.Add(group);
		return group;
	}

	/// <summary>
	/// Clears the group's highlights and stops drawing it.
	/// </summary>
	public void ReleaseOverlayGroup(HighlightOverlayGroup group)
	{
		if (group == null)
		{
			return;
		}
		group.Clear();
		activeGroups.Remove(group);
	}
}
