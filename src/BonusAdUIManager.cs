/*
 * A bonus panel offers money for watching a rewarded ad. Each time the panel is enabled, except
 * the first, it shows one minute of average income with a floor of 1000. WatchAdButtonClick shows
 * the ad, and HandleShowResult pays that amount and restarts the bonus timer only when the ad
 * finished.
 */
using TMPro;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;

public class BonusAdUIManager : MonoBehaviour
{
    bool firstTime;
    float bonus;

    Game game;
    Economy economy;
    UIManager uiManager;
    NotificationSideMenuUIManager notificationSideMenu;

    void Awake()
    {
        firstTime = true;
    }

    void Start()
    {
        game = GameObject.Find("Game").GetComponent<Game>();
        economy = GameObject.Find("Game").GetComponent<Economy>();
        uiManager = GameObject.Find("UI").GetComponent<UIManager>();
        notificationSideMenu = GameObject.Find("NotificationSideMenu").GetComponent<NotificationSideMenuUIManager>();
    }

    private void OnEnable()
    {
        // The first OnEnable runs before Start when the object begins active, so economy is not
        // set yet and that call is skipped.
        if (!firstTime)
        {
            // For example, an averageGain of 50 gives 3000, while 10 gives 600, which is raised to
            // 1000 below.
            bonus = economy.averageGain * 60; // 1 minute income

            // If average gain is too low
            if (bonus < 1e3f)
            {
                bonus = 1e3f;
            }

            transform.GetChild(2).GetComponent<TextMeshProUGUI>().text = Methods.TransformNumberToSuffixes(bonus, 10000);
        }
        else firstTime = false;
    }

    public void WatchAdButtonClick()
    {
        ShowOptions options = new ShowOptions();
        options.resultCallback = HandleShowResult;

        uiManager.SetIsUIOpen(false, "WATCH_AD");

        Advertisement.Show("rewardedVideo", options);
    }

    private void HandleShowResult(ShowResult result)
    {
        switch (result)
        {
            // Skipped or failed ads fall to the default case and pay nothing.
            case ShowResult.Finished:
                uiManager.CloseUI("BONUS");

                // Give bonus money
                economy.AddValue(bonus, "BONUS");

                notificationSideMenu.RestartBonusTimer();

                break;
            default:
                break;
        }
    }
}
