// Stand-in for the game's presentation layer (the sound settings): the names of the game's sound effects.
public class AudioManager
{
	public static AudioManager instance = new AudioManager();

	public string selectEntitySFX = "SelectEntity";
}
