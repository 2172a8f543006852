/// <summary>
/// The ice types that can cover a water layer.
/// </summary>
public enum IceID : byte
{
	Ice,
}
