// Stand-in for the game's presentation layer (the HUD's short notices): the kinds of notice.
public class InfoToast
{
	public enum Type
	{
		ERROR,
	}
}
