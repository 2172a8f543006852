/// <summary>
/// One cell of a tunnel.
/// </summary>
public class TunnelSegment : Entity
{
}
