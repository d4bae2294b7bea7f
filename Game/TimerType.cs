/// <summary>
/// Lists the timer display styles: digital, long and sprite.
/// </summary>
public enum TimerType
{
	Digital,
	Long,
	Sprite,
}
