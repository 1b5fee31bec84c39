/// <summary>
/// Build flavour of the game, from debug through testing to release.
/// </summary>
public enum GameBuild {
	Debug	 = 0,
	Testing	 = 1,
	Release	 = 2,
}
