/*
 * Handles the rate prompt's two choices; both stop the rate button from showing again and close
 * the prompt.
 */
using UnityEngine;

public class RateUIManager : MonoBehaviour
{
    private UIManager uiManager;

    private NotificationSideMenuUIManager notificationSideMenu;

    void Start()
    {
        uiManager = GameObject.Find("UI").GetComponent<UIManager>();
        notificationSideMenu = GameObject.Find("NotificationSideMenu").GetComponent<NotificationSideMenuUIManager>();
    }

    public void DontShowAgain()
    {
        notificationSideMenu.stopShowingRate = true;
        notificationSideMenu.RestartRateTimer();
        uiManager.CloseUI("RATE");
    }

    public void ShowRate()
    {
        DontShowAgain();
        // The store page is built from the app's own identifier.
        Application.OpenURL("https://play.google.com/store/apps/details?id=" + Application.identifier);
    }
}
