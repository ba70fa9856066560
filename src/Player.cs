/*
 * Saved record of the player: whether the rate and follow buttons were dismissed for good, the
 * money, when the game was last saved (as yyyyMMddHHmmss) and the notification timers for the
 * bonus, follow and rate buttons, in that order.
 */
using Newtonsoft.Json;

public class Player
{
    private bool stopShowingRateButton, stopShowingFollowButton;
    private float money;
    private string lastTimeSaved;
    private float[] timers;

    /// <summary>
    /// Also used by Newtonsoft.Json when loading; it matches these parameters to saved property
    /// names.
    /// </summary>
    [JsonConstructor]
    public Player(bool stopShowingRateButton, bool stopShowingFollowButton, float money, string lastTimeSaved, float[] timers)
    {
        this.stopShowingRateButton = stopShowingRateButton;
        this.stopShowingFollowButton = stopShowingFollowButton;
        this.money = money;
        this.lastTimeSaved = lastTimeSaved;
        this.timers = timers;
    }

    #region Get/Set
    public bool StopShowingRateButton { get => stopShowingRateButton; set => stopShowingRateButton = value; }
    public bool StopShowingFollowButton { get => stopShowingFollowButton; set => stopShowingFollowButton = value; }
    public float Money { get => money; set => money = value; }
    public string LastTimeSaved { get => lastTimeSaved; set => lastTimeSaved = value; }
    public float[] Timers { get => timers; set => timers = value; }
    #endregion
}
