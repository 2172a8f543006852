/// <summary>
/// The outcome of a placement check: on failure, why, and the entity in the way if any.
/// </summary>
public class EntityDeployResult
{
	public bool isSuccess;
	public string error;
	public Entity entity;
}
