/// <summary>
/// Holds the buffer a game is serialised into and deserialised from, and the bundle version being
/// read.
/// </summary>
public class SaveGameManager : ResourceSingleton<SaveGameManager>
{
	public static int currentDeserialiseBundleVersion;

	public byte[] tempGameBuffer = new byte[16 * 1024 * 1024];// 16 MB
	/// <summary>
	/// How many bytes of tempGameBuffer the last save wrote.
	/// </summary>
	public int lastTempGameBufferLength;
}
