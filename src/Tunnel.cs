/// <summary>
/// A tunnel through a mountain, made of tunnel segments.
/// </summary>
public class Tunnel : Entity
{
}
