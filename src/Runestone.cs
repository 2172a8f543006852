using System.Collections.Generic;
using System.Linq;

/// <summary>
/// A small or large runestone (a flora) that scores victory points.
/// </summary>
public class Runestone : Flora
{
	/// <summary>
	/// Removes any other entity that overlaps the runestone's layers; run once a game has loaded.
	/// </summary>
	public void ClearOverlappingEntities()
	{
		HashSet<Entity> others = new HashSet<Entity>();
		foreach(FloorTileLayer layer in occupierData.additionalBaseLayers.Append(occupierData.mainBaseLayer))
		{
			if(layer.occupier != null)
			{
				others.Add(layer.occupier);
			}
			others.UnionWith(layer.semiHardOccupiers);
			others.UnionWith(layer.softOccupiers);
		}
		foreach(Entity other in others)
		{
			if(other is Flora flora && flora != this)
			{
				Game.instance.DestroyFlora(flora);
			}
			else if(other is NaturalResource naturalResource)
			{
				Game.instance.DestroyNaturalResource(naturalResource);
			}
		}
	}
}
