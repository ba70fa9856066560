/*
 * One row of the upgrade shop. SetVariables copies an upgrade record into the row and fills its
 * two labels. When the row's button calls Click, the row checks the player's money and applies the
 * effect that the method string selects through UpgradeMethods. It then hands itself to the parent
 * UpgradeListUIManager, which charges the price, marks the upgrade unlocked, removes the row and
 * saves.
 */
using UnityEngine;
using UnityEngine.UI;

public class UpgradeListItem : MonoBehaviour
{
    /// <summary>
    /// Amount of the effect. The limit and spawn upgrades truncate it to an int, so 2.9 adds 2.
    /// </summary>
    public float value;
    public float cost;
    public string id, machineID, method, description;

    private Economy economy;
    private SoundManager soundManager;

    /// <summary>
    /// Caches the Economy and SoundManager from the GameObject named Game. Click reads both, so
    /// Start must have run before the first click.
    /// </summary>
    private void Start()
    {
        economy = GameObject.Find("Game").GetComponent<Economy>();
        soundManager = GameObject.Find("Game").GetComponent<SoundManager>();
    }

    public void SetVariables(string id, string machineID, string method, string description, float cost, float value)
    {
        this.id = id;
        this.machineID = machineID;
        this.method = method;
        this.description = description;
        this.value = value;
        this.cost = cost;

        ShowInformation();
    }

    /// <summary>
    /// The money check is the only guard on the purchase. The click sound plays whether or not the
    /// player could afford it.
    /// </summary>
    public void Click()
    {
        if (economy.totalMoney >= cost)
        {
            // The method string picks the effect. The first two effects use machineID to target
            // one machine type, and the last three ignore it.
            switch (method)
            {
                case "DECREASE_ACTION_TIME":
                    DecreaseActionTimeByValue();
                    break;
                case "DECREASE_ELECTRICITY_COST":
                    DecreaseElectricityCostByValue();
                    break;
                case "INCREASE_STARTER_LIMIT":
                    IncreaseStarterLimit();
                    break;
                case "INCREASE_STARTER_SPAWN":
                    IncreaseStarterSpawn();
                    break;
                case "INCREASE_TRANSPORTER_LIMIT":
                    IncreaseTransporterLimit();
                    break;
            }
            UpgradeBought();
        }
        soundManager.ButtonClick();
    }

    private void DecreaseActionTimeByValue()
    {
        UpgradeMethods.DecreaseActionTimeByValue(machineID, value);
    }

    private void DecreaseElectricityCostByValue()
    {
        UpgradeMethods.DecreaseElectricityCostByValue(machineID, value);
    }

    private void IncreaseStarterLimit()
    {
        UpgradeMethods.IncreaseStarterLimit((int)value);
    }

    private void IncreaseStarterSpawn()
    {
        UpgradeMethods.IncreaseStarterSpawn((int)value);
    }

    private void IncreaseTransporterLimit()
    {
        UpgradeMethods.IncreaseTransporterLimit((int)value);
    }

    private void UpgradeBought()
    {
        gameObject.GetComponentInParent<UpgradeListUIManager>().UpgradeBought(gameObject);
    }

    /// <summary>
    /// Child 0 must hold the description Text and child 1 the price Text.
    /// </summary>
    private void ShowInformation()
    {
        gameObject.transform.GetChild(0).GetComponent<Text>().text = description;
        gameObject.transform.GetChild(1).GetComponent<Text>().text = Methods.TransformNumberToSuffixes(cost, 10000);
    }
}
