/*
 * Shares a screenshot captioned with the classic mode's all-time highest level through the native
 * sharing plugin; Init does nothing more than mark the service ready.
 */
using VoxelBusters.NativePlugins;

public class FacebookManager : BaseManager
{
	public override void Init()
	{
		Initialized = true;
	}

	public bool IsFBShareServiceAvailable()
	{
		return NPBinding.Sharing.IsFBShareServiceAvailable();
	}

	public void ShareScreenshotOnFB()
	{
		NPBinding.Sharing.ShareScreenShotOnFB("My best level: " + GameModel.GetPlayerData().classicGameSessionData.allTimeHighestLevel, null);
	}
}
