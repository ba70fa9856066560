/*
 * Adds bonus, rate and follow buttons to a side menu once their timers reach configured
 * thresholds, each wired to open the matching UI and play a click sound. FixedUpdate advances the
 * timers and creates each button at most once while its displayed flag is set. The Restart methods
 * reset a timer, clear its flag and destroy its button so the cycle can repeat. The rate and
 * follow timers stop advancing when their stop flags are set, while the bonus timer always runs,
 * and SetInfo restores the timers and stop flags from saved player data.
 */
using UnityEngine;
using UnityEngine.UI;

public class NotificationSideMenuUIManager : MonoBehaviour
{
    public bool stopShowingRate;
    public bool stopShowingFollow;

    public float bonusTimer;
    public float bonusTime;

    public float rateTimer;
    public float rateTime;

    public float followTimer;
    public float followTime;

    public GameObject bonusButtonPrefab;
    public GameObject rateButtonPrefab;
    public GameObject followButtonPrefab;

    private bool isBonusDisplayed;
    private bool isRateDisplayed;
    private bool isFollowDisplayed;

    private UIManager uiManager;

    private GameObject bonusButton;
    private GameObject rateButton;
    private GameObject followButton;
    private SoundManager soundManager;

    void Start()
    {
        uiManager = GameObject.Find("UI").GetComponent<UIManager>();
        soundManager = GameObject.Find("Game").GetComponent<SoundManager>();
    }

    /// <summary>
    /// Inside FixedUpdate, Time.deltaTime gives the fixed step, so the timers count seconds. A
    /// timer keeps growing after its button appears. For example, with bonusTime 60 the bonus
    /// button appears on the first step where bonusTimer reaches 60, and no second one is made
    /// until RestartBonusTimer.
    /// </summary>
    void FixedUpdate()
    {
        bonusTimer += Time.deltaTime;

        if (bonusTimer >= bonusTime && !isBonusDisplayed)
        {
            bonusButton = Instantiate(bonusButtonPrefab);
            // The scale is reset after parenting because SetParent keeps the world transform by
            // default, which can leave the button scaled by the canvas.
            bonusButton.transform.SetParent(gameObject.transform);
            bonusButton.transform.localScale = new Vector3(1f, 1f, 1f);

            Button bonusButtonButton = bonusButton.GetComponent<Button>();
            bonusButtonButton.onClick.AddListener(() => uiManager.OpenUI("BONUS"));
            bonusButtonButton.onClick.AddListener(() => soundManager.ButtonClick());
            isBonusDisplayed = true;
        }

        if (!stopShowingRate)
        {
            rateTimer += Time.deltaTime;

            if (rateTimer >= rateTime && !isRateDisplayed)
            {
                rateButton = Instantiate(rateButtonPrefab);
                rateButton.transform.SetParent(gameObject.transform);
                rateButton.transform.localScale = new Vector3(1f, 1f, 1f);

                Button rateButtonButton = rateButton.GetComponent<Button>();
                rateButtonButton.onClick.AddListener(() => uiManager.OpenUI("RATE"));
                rateButtonButton.onClick.AddListener(() => soundManager.ButtonClick());
                isRateDisplayed = true;
            }
        }

        if (!stopShowingFollow)
        {
            followTimer += Time.deltaTime;

            if (followTimer >= followTime && !isFollowDisplayed)
            {
                followButton = Instantiate(followButtonPrefab);
                followButton.transform.SetParent(gameObject.transform);
                followButton.transform.localScale = new Vector3(1f, 1f, 1f);

                Button followButtonButton = followButton.GetComponent<Button>();
                followButtonButton.onClick.AddListener(() => uiManager.OpenUI("FOLLOW"));
                followButtonButton.onClick.AddListener(() => soundManager.ButtonClick());
                isFollowDisplayed = true;
            }
        }
    }

    /// <summary>
    /// Timers is read in the order bonus, follow, rate, which differs from the field order here,
    /// and it needs at least three entries.
    /// </summary>
    public void SetInfo(Player info)
    {
        stopShowingRate = info.StopShowingRateButton;
        stopShowingFollow = info.StopShowingFollowButton;
        bonusTimer = info.Timers[0];
        followTimer = info.Timers[1];
        rateTimer = info.Timers[2];
    }

    /// <summary>
    /// Lets the bonus button come back after another full bonusTime.
    /// </summary>
    public void RestartBonusTimer()
    {
        bonusTimer = 0f;
        isBonusDisplayed = false;
        Destroy(bonusButton);
    }

    public void RestartRateTimer()
    {
        rateTimer = 0f;
        isRateDisplayed = false;
        Destroy(rateButton);
    }

    public void RestartFollowTimer()
    {
        followTimer = 0f;
        isFollowDisplayed = false;
        Destroy(followButton);
    }
}
