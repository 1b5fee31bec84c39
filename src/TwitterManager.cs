/*
 * Marks itself initialised without any setup, and passes share checks and screenshot posts to the
 * native sharing plugin, captioned with the classic-mode best level.
 */
using VoxelBusters.NativePlugins;

public class TwitterManager : BaseManager
{
	public override void Init()
	{
		Initialized = true;
	}

	public bool IsTwitterShareServiceAvailable()
	{
		return NPBinding.Sharing.IsTwitterShareServiceAvailable();
	}

	public void ShareScreenshotOnTwitter()
	{
		NPBinding.Sharing.ShareScreenShotOnTwitter("My best level: " + GameModel.GetPlayerData().classicGameSessionData.allTimeHighestLevel, null);
	}
}
