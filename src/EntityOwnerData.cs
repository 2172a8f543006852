/// <summary>
/// The player an entity belongs to.
/// </summary>
public class EntityOwnerData : EntityDataComponent
{
	public Player owner;

	public EntityOwnerData() : base(TypeID.Owner)
	{
	}
}
