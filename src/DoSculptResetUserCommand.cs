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
		throw new System.NotImplementedException("issue 7");
	}

	public override FloorTileLayer GetFocusLayer()
	{
		return layerRef.GetLayer();
	}

	public override int Serialise(byte[] buffer, int offset)
	{
		throw new System.NotImplementedException("issue 9");
	}

	public override int Deserialise(byte[] buffer, int offset)
	{
		throw new System.NotImplementedException("issue 9");
	}
}
