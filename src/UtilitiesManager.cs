/*
 * Static pass-throughs to the native plugin's utility binding. The review prompt shows only when
 * RateMyApp is enabled in its settings.
 */
using VoxelBusters.NativePlugins;

public class UtilitiesManager
{
    public static string GetUUID()
    {
        return NPBinding.Utility.GetUUID();
    }

	public static void OpenStoreLink(string _applicationID)
	{
        NPBinding.Utility.OpenStoreLink(_applicationID);		
	}

	public static void AskForReviewNow()
	{
        if (NPSettings.Utility.RateMyApp.IsEnabled)
        {
			NPBinding.Utility.RateMyApp.AskForReviewNow();
        }
	}
}
