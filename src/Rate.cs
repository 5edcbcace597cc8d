/// <summary>
/// Whether the player has rated the game, and the app starts counted towards the rate popup.
/// </summary>
public static class Rate {
	public static int alreadyRated;
	public static int appStartedNumber;
}
