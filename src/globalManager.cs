using pkflightdll;

// The game's global state, set by the menu before a level starts.
public static class globalManager {
	public static levelSelection selectedLevel = new levelSelection();
	public static gameSettings settings = new gameSettings();
	// The cloth catalogues stay empty until they are loaded.
	public static clothItem[] topClothes = new clothItem[0];
	public static clothItem[] bottomClothes = new clothItem[0];
	public static clothItem[] footClothes = new clothItem[0];
	public static playerStats localPlayerStats = new playerStats();
	public static statistics gameStatistics = new statistics();
	public static levelRecord[] gameLevel = new levelRecord[0];
}
