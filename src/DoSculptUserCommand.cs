/*
 * Applies a list of corner-height sets, one per layer reference, by calling
 * Game.SculptFloorTileLayer on each in list order. Process reports success without checking the
 * results.
 */
using System.Collections.Generic;

/// <summary>
/// Sets the corner heights of one or more layers.
/// </summary>
public class DoSculptUserCommand : UserCommand
{
	public List<FloorTileLayerHeightRef> floorTileLayerHeightRefs;

	public DoSculptUserCommand()
	{
	}

	public DoSculptUserCommand(List<FloorTileLayerHeightRef> floorTileLayerHeightRefs)
	{
		this.floorTileLayerHeightRefs = floorTileLayerHeightRefs;
	}

	public override bool Process()
	{
		// An empty list sculpts nothing and still returns true.
		foreach (FloorTileLayerHeightRef floorTileLayerHeightRef in floorTileLayerHeightRefs)
		{
			Game.instance.SculptFloorTileLayer(floorTileLayerHeightRef);
		}
		return true;
	}

	public override FloorTileLayer GetFocusLayer()
	{
		// The first entry's layer is the focus; an empty list gives null.
		return floorTileLayerHeightRefs.Count > 0 ? floorTileLayerHeightRefs[0].layerRef.GetLayer() : null;
	}

	public override int Serialise(byte[] buffer, int offset)
	{
		// EncodeList writes a null list as count -1, which DecodeList reads back as null.
		offset = DataEncoder.EncodeList(floorTileLayerHeightRefs, buffer, offset);
		return base.Serialise(buffer, offset);
	}

	public override int Deserialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.DecodeList(out floorTileLayerHeightRefs, buffer, offset);
		return base.Deserialise(buffer, offset);
	}
}
