// Stand-in for the game's presentation layer (the highlight overlay renderer): hands out the overlay groups input states draw tile highlights into.
using System.Collections.Generic;

public class HighlightOverlayRenderManager
{
	public HighlightOverlayGroup GetOverlayGroup(int priority)
	{
		return new HighlightOverlayGroup(priority);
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
	}
}
