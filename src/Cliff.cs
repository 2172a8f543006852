/// <summary>
/// A cliff face between land layers.
/// </summary>
public class Cliff : Entity
{
}
