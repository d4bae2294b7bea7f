/// <summary>
/// Screens reported to analytics; default backends log "Screen:" plus the name.
/// </summary>
public enum AnalyticsScreen
{
	MENU,
	GAME,
	LOSE,
	PAUSE,
	SAVE_ME,
	RATE_US,
	SHOP,
	SETTINGS,
}
