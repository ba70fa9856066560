/*
 * On the follow prompt panel, either button stops the side menu from showing this prompt again,
 * restarts its follow timer and closes the panel. ShowFollow also opens a follow page in the
 * browser.
 */
using UnityEngine;

public class FollowUIManager : MonoBehaviour
{
    private UIManager uiManager;
    private NotificationSideMenuUIManager notificationSideMenu;

    private void Start()
    {
        uiManager = GameObject.Find("UI").GetComponent<UIManager>();
        notificationSideMenu = GameObject.Find("NotificationSideMenu").GetComponent<NotificationSideMenuUIManager>();
    }

    public void DontShowAgain()
    {
        notificationSideMenu.stopShowingFollow = true;
        notificationSideMenu.RestartFollowTimer();
        uiManager.CloseUI("FOLLOW");
    }

    public void ShowFollow()
    {
        // The dismiss steps run first, so accepting also stops future prompts.
        DontShowAgain();
        // Open the follow page in a web browser
        Application.OpenURL("https://twitter.com/intent/user?screen_name=SampleStudio");
    }
}
