// Stand-in for Unity's KeyCode (UnityEngine): the keys the game and the host use, with Unity's values.
namespace UnityEngine
{
	public enum KeyCode
	{
		None = 0,
		Escape = 27,
		BackQuote = 96,
		G = 103,
		R = 114,
		RightShift = 303,
		LeftShift = 304,
		RightControl = 305,
		LeftControl = 306,
		RightAlt = 307,
		LeftAlt = 308,
	}
}
