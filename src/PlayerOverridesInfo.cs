/// <summary>
/// The game's own changes to the players' starting setup, passed to player creation next to the
/// map's PlayerOverrideInfo.
/// </summary>
public class PlayerOverridesInfo
{
}
