/// <summary>
/// State the scripts share across scenes.
/// </summary>
public static class GlobalVariables {
	public static bool paused;
	public static int levelIndex;
	public static string gameMode;
	public static string sceneToLoad;
	public static int mainSceneLoadCount;
	public static bool removeAds;

	// Dress-up choices
	public static int currentTiara;
	public static int currentEarrings;
	public static int currentNecklace;
	public static int currentDress;
	public static int currentShoes;
}
