/// <summary>
/// A boat on the water layers, built at and sailing from a port.
/// </summary>
public class Boat : Entity
{
	public enum State
	{
		/// <summary>
		/// The only state a boat can have; OnCreation takes it from the caller.
		/// </summary>
		UNDER_CONSTRUCTION,
	}

	public BoatID typeId
	{
		get { return (BoatID)byteTypeId; }
		set { byteTypeId = (byte)value; }
	}

	public State state;
	public FloorTileLayer layer;
	public FloorIntVector2 direction;

	public void OnCreation(Player owner, FloorTileLayer layer, FloorIntVector2 direction, State initialState)
	{
		this.layer = layer;
		this.direction = direction;
		state = initialState;
		AddDataComponent(new EntityOwnerData() { owner = owner });
	}

#region Overrides
	public override string ToString()
	{
		// Gives the uid and boat type, so the host's FormatValue prints this text rather than its
		// own kind-and-uid form.
		return "Boat[{0}] {1}".FormatString(uid, typeId);
	}
#endregion

	public override int Serialise(byte[] buffer, int offset)
	{
		// Order is state, layer reference, direction, then the base fields; Deserialise must read
		// them in this same order.
		offset = DataEncoder.Encode(state, buffer, offset);
		offset = DataEncoder.EncodeObj(layer.GetRef(), buffer, offset);
		offset = DataEncoder.EncodeObj(direction, buffer, offset);
		return base.Serialise(buffer, offset);
	}

	public override int Deserialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.Decode(out state, buffer, offset);
		offset = DataEncoder.DecodeObj(out FloorTileLayerRef layerRef, buffer, offset);
		// The layer is rebuilt from its reference at once, unlike links kept as uids until
		// OnPostDeserialise.
		layer = layerRef.GetLayer();
		offset = DataEncoder.DecodeObj(out direction, buffer, offset);
		return base.Deserialise(buffer, offset);
	}
}
