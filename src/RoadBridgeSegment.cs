/// <summary>
/// One cell of a road bridge.
/// </summary>
public class RoadBridgeSegment : Entity
{
}
