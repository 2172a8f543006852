/// <summary>
/// A road bridge, made of road bridge segments.
/// </summary>
public class RoadBridge : Entity
{
}
