// Stand-in for Unity's QualitySettings (UnityEngine): only the vsync setting, which the game saves and restores.
namespace UnityEngine
{
	public static class QualitySettings
	{
		public static int vSyncCount = 1;
	}
}
