/// <summary>
/// Achievement counters; each name becomes a PlayerPrefs key suffix and reported ID.
/// </summary>
public enum AchievementParameters
{
	GameOver,
	FirstBeastScore,
	AP13_ShareCount
}
