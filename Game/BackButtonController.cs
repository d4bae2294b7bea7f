/*
 * Handles the Escape key as a prioritised back action. Nothing happens while the main view is
 * changing. If a popup is open, PopupStack is asked to close one. Otherwise the current view
 * decides the result: the game view pauses, the pause and shop views go back, the lose view
 * returns to the main menu, the main menu asks before quitting, and the save-me view ends the
 * game. Any other view ignores the key.
 */
using UnityEngine;

public class BackButtonController : MonoBehaviour {
    public GameObject exitGameObjectPopup;
    
    void Update() {
        if (Input.GetKeyDown(KeyCode.Escape)) BackButtonPressed();
    }

    private void BackButtonPressed() {
        if (MainViewManager.Instance.IsViewChanging)
            return;
        // Open popups take precedence over every view, so one press only closes a popup and never
        // also triggers that view's back action.
        if (PopupStack.popupsOpen) {
            PopupStack.Instance.ClosePopupManual();
            return;
        }
        if (MainViewManager.Instance.GetCurrentView() == MainViewManager.Instance.gameView) {
            // The pause view opens only when GameManager accepts the pause request.
            if (Singleton<GameManager>.Instance.OnGamePause())
                MainViewManager.Instance.OnPause();
            return;
        }
        if (MainViewManager.Instance.GetCurrentView() == MainViewManager.Instance.pauseView) {
            MainViewManager.Instance.GetCurrentView().GetComponent<PauseView>().ToPreviousView();
            return;
        }
        if (MainViewManager.Instance.GetCurrentView() == MainViewManager.Instance.loseView) {
            MainViewManager.Instance.OnMainMenu();
            return;
        }
        if (MainViewManager.Instance.GetCurrentView() == MainViewManager.Instance.mainMenuView) {
            OnApplicationQuite();
            return;
        }
        if (MainViewManager.Instance.GetCurrentView() == MainViewManager.Instance.saveMe) {
            Singleton<GameManager>.Instance.GameOverAfterSaveMe(true);
            return;
        }
        if (MainViewManager.Instance.GetCurrentView() == MainViewManager.Instance.shopView) {
            MainViewManager.Instance.GetCurrentView().GetComponent<ShopView>().ToPreviouseView();
            return;
        }
    }
    
    bool CheckPopupOpen() {
        return PopupStack.popupsOpen;
    }

    private void OnApplicationQuite() {
        // With no popup prefab set, the app quits at once. Otherwise the prefab is added as a
        // child of this object and registered with PopupStack, so a later Escape closes it through
        // the popup branch.
        if(exitGameObjectPopup == null) {
            DebugHelper.Log("Exit poup is null, return");
            Application.Quit();
            return;
        }

        GameObject popup = NGUITools.AddChild(gameObject, exitGameObjectPopup);
        PopupStack.Instance.OpenPopup(popup);
    }
}
