/*
 * Starts the host, runs three frames and prints, then checks that CoreManager and Game exist,
 * frameCount grew by three, and "no game" printed.
 */
using UnityEngine;
using Xunit;

public class HostTests
{
	[Fact]
	public void HostStartsCoreManagerRunsFramesAndPrints()
	{
		int frameBefore = Time.frameCount;
		string output = HostRun.Run("frames 3\nprint\n");

		Assert.NotNull(CoreManager.instance);
		Assert.NotNull(Game.instance);
		Assert.Equal(frameBefore + 3, Time.frameCount);
		Assert.Contains("no game", output);
	}
}
