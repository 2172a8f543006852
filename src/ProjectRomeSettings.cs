/// <summary>
/// Build-wide settings: the kind of build, the platform, and the bundle version that new saves and
/// scenarios are written with.
/// </summary>
public class ProjectRomeSettings : ResourceSingleton<ProjectRomeSettings>
{
	public enum BuildType
	{
		InternalRelease,
		RELEASE,
		PRODUCTION,
	}

	public enum PlatformType
	{
		Windows,
	}

	public BuildType buildType = BuildType.InternalRelease;
	public PlatformType platformType = PlatformType.Windows;

	/// <summary>
	/// The save format this build writes. It is above every version check in the readers
	/// (the newest is 1464), so data written now takes every newer branch when read back.
	/// </summary>
	public int bundleVersion = 1500;
}
