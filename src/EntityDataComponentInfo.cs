/// <summary>
/// Codex data for one data component of an entity kind (e.g. a building's construction costs).
/// </summary>
public class EntityDataComponentInfo
{
	public EntityDataComponent.TypeID typeId;
}
