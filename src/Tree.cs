/// <summary>
/// A flora of category Tree. Trees are impermanent occupiers: building placement tests may treat
/// their layers as free.
/// </summary>
public class Tree : Flora
{
}
