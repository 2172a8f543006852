// Stand-in for the game's presentation layer (pointer feedback effects): the sculpt state keeps one; nothing is called on it.
public class InteractionFeedback
{
}
