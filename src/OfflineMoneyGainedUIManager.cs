/*
 * Shows the offline earnings panel and pays those earnings out only after a rewarded video ad is
 * watched to the end.
 */
using TMPro;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;

public class OfflineMoneyGainedUIManager : MonoBehaviour
{
    private long offlineMoneyGained;

    private Economy economy;
    private UIManager uiManager;

    void Start()
    {
        economy = GameObject.Find("Game").GetComponent<Economy>();
        uiManager = GameObject.Find("UI").GetComponent<UIManager>();
    }

    public void SetOfflineMoneyGainedValue(float value)
    {
        // The cast drops any fraction, so 12.9 becomes 12. A value under 1 leaves nothing and
        // disables the ad button at child 3.
        offlineMoneyGained = (long) value;

        if (offlineMoneyGained <= 0)
        {
            transform.GetChild(3).GetComponent<Button>().interactable = false;
        }
        else
        {
            transform.GetChild(3).GetComponent<Button>().interactable = true;
        }
    }

    public void TwoTimesButtonClick()
    {
        ShowOptions options = new ShowOptions();
        options.resultCallback = HandleShowResult;

        // The UI is marked closed while the ad plays and reopened in HandleShowResult, whatever
        // the result.
        uiManager.SetIsUIOpen(false, "TWO_TIMES_BUTTON");
        Advertisement.Show("rewardedVideo", options);
    }

    void HandleShowResult(ShowResult result)
    {
        uiManager.SetIsUIOpen(true, "HANDLE_SHOW_RESULT");
        // Skipped or failed ads add nothing and leave the panel open.
        if (result == ShowResult.Finished)
        {
            economy.AddValue(offlineMoneyGained, "OFFLINE_MONEY_GAINED");
            uiManager.CloseUI("OFFLINE_MONEY_GAINED");
        }
    }
}
