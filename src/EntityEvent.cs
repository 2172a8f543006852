/// <summary>
/// Something that happened to an entity that its render (or any other listener of
/// Entity.onEvent) may show; value carries the event's argument (e.g. 1 = visible).
/// </summary>
public class EntityEvent
{
	public enum Type
	{
		AppearanceUpdated,
		PositionUpdated,
		TempPositionUpdated,
		Selectable,
		SelectableHover,
		EntityToggleVisibility,
		EntityToggleValid,
		BridgeNeighbourUpdated,
		StateChange,
	}

	public Type type;
	public int value;

	public EntityEvent(Type type, int value)
	{
		this.type = type;
		this.value = value;
	}

	public override string ToString()
	{
		return type + ":" + value;
	}
}
