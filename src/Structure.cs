/// <summary>
/// Something a building places around itself (a field, a pier, a platform), owned by the
/// building's owner and tied to parentBuilding.
/// </summary>
public class Structure : Entity
{
	public enum State
	{
		UNDER_CONSTRUCTION,
		ACTIVE,
		UNDER_DESTRUCTION_1,
		DESTRUCTION_COMPLETE,
	}

	public enum Category
	{
		Default,
		/// <summary>
		/// Fields a building farms; unlike other structures their tiles may be sculpted.
		/// </summary>
		Custom_Field,
	}

	public StructureID typeId
	{
		get { return (StructureID)byteTypeId; }
		set { byteTypeId = (byte)value; }
	}

	public Building parentBuilding;
	public State state;

	/// <summary>
	/// Places the structure on layer (its main tile) facing rotation, for parentBuilding.
	/// </summary>
	public virtual void OnCreation(Player owner, Building parentBuilding, FloorTileLayer layer, FloorIntVector2 rotation)
	{
		throw new System.NotImplementedException("issue 4");
	}

	/// <summary>
	/// Starts taking the structure down; destroyer is the player who caused it, if any.
	/// </summary>
	public virtual void StartDestruction(Player destroyer = null)
	{
		throw new System.NotImplementedException("issue 4");
	}

	/// <summary>
	/// Whether losing the structure (e.g. its parent building) destroys it at once.
	/// </summary>
	public virtual bool ShouldDestroyOnLose()
	{
		return true;
	}

	/// <summary>
	/// Detaches the structure from its parent building and owner.
	/// </summary>
	public void OnLose()
	{
		throw new System.NotImplementedException("issue 4");
	}

	public void OnDestructionStart()
	{
		throw new System.NotImplementedException("issue 4");
	}

	/// <summary>
	/// Whether the player may remove the structure; if not, resultType says why.
	/// </summary>
	public virtual bool CanRemove(out ValidityResultType resultType)
	{
		throw new System.NotImplementedException("issue 4");
	}

	/// <summary>
	/// Text shown for the structure's current state.
	/// </summary>
	public virtual string GetStatus()
	{
		return "";
	}

	/// <summary>
	/// Updates how this structure and its same-type neighbours join up; false skips the neighbours'
	/// render refresh.
	/// </summary>
	public void RefreshNeighbours(bool isRefreshRender = true)
	{
		throw new System.NotImplementedException("issue 4");
	}
}
