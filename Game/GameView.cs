/// <summary>
/// Pause button handler: opens the pause view only when GameManager.OnGamePause returns true.
/// </summary>
public class GameView : BaseView
{
    public void OnPause()
    {
        if (Singleton<GameManager>.Instance.OnGamePause())
            MainViewManager.Instance.OnPause();
    }
}
