/// <summary>
/// Puts a layer's corner heights back to where they were before sculpting.
/// </summary>
public class DoSculptResetUserCommand : UserCommand
{
	public FloorTileLayerRef layerRef;

	public DoSculptResetUserCommand()
	{
	}

	public DoSculptResetUserCommand(FloorTileLayer floorTileLayer)
	{
		layerRef = floorTileLayer.GetRef();
	}

	public override bool Process()
	{
		FloorTileLayer layer = layerRef.GetLayer();
		// The layer reference no longer resolves, so the command fails and nothing is sculpted.
		if (layer == null)
		{
			return false;
		}
		// Heights are reset by sculpting the layer to a clone of originalHeightData, so
		// SculptFloorTileLayer gets its own array rather than the layer's saved one.
		Game.instance.SculptFloorTileLayer(new FloorTileLayerHeightRef() { layerRef = layerRef, cornerHeights = (int[])layer.originalHeightData.Clone() });
		return true;
	}

	public override FloorTileLayer GetFocusLayer()
	{
		return layerRef.GetLayer();
	}

	public override int Serialise(byte[] buffer, int offset)
	{
		// Written as EncodeObj, with a presence flag ahead of the reference.
		offset = DataEncoder.EncodeObj(layerRef, buffer, offset);
		return base.Serialise(buffer, offset);
	}

	public override int Deserialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.DecodeObj(out layerRef, buffer, offset);
		return base.Deserialise(buffer, offset);
	}
}
