using System.Collections.Generic;

/// <summary>
/// The outcome of a placement check: why it failed, where, and the layer adjustments the placement
/// would make.
/// </summary>
public class ValidityResult
{
	public ValidityResultType type = ValidityResultType.None;
	public FloorIntVector2 coord = FloorIntVector2.INVALID;
	public int entityUId = -1;
	public LandRouteID landRouteTypeId = LandRouteID._None;
	public BuildingID pluralBuildingId;
	/// <summary>
	/// Height the placement is levelled to, or -1 when the check chose none.
	/// </summary>
	public int resultHeight = -1;
	public List<LayerAdjustment> layerAdjustments = new List<LayerAdjustment>();

	/// <summary>
	/// Clears every field back to its initial value so a new check starts clean.
	/// </summary>
	public void Reset()
	{
		type = ValidityResultType.None;
		coord = FloorIntVector2.INVALID;
		entityUId = -1;
		landRouteTypeId = LandRouteID._None;
		pluralBuildingId = default(BuildingID);
		resultHeight = -1;
		layerAdjustments.Clear();
	}

	/// <summary>
	/// A one-line text for the failure, e.g. "Tile Occupied at (3, 4)".
	/// </summary>
	public string GetDescription()
	{
		string description = type.ToString().Replace('_', ' ');
		if (coord != FloorIntVector2.INVALID)
		{
			description += " at " + coord;
		}
		return description;
	}
}
