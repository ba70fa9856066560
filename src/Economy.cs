/*
 * Holds the player's money and prices the edit modes. The Update…Cost methods write the pending
 * amount of an unlock, build or destroy selection into one shared staging value and show it on the
 * mode-action label. For costs, they enable the confirm button only when the amount can be paid.
 * Confirming goes through SubtractActionModeValue or AddActionModeValue, which apply and then
 * clear that staged amount. Every change to totalMoney refreshes the money display through
 * UIManager.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class Economy : MonoBehaviour
{
    public float totalMoney = 0f; // Money that the user owns
    /// <summary>
    /// Amounts added or subtracted with the "TO_AVG" type also go here. Game divides this by the
    /// seconds elapsed to get the average gain and resets it every 15 seconds.
    /// </summary>
    public float
        totalMoneyAvg = 0f; // Money that the player gained in 15 seconds (calculates the avg gain of an assembly line)

    public float unlockBaseCost;
    public float destroyReturnPercentage;
    public float modeActionMoneyValue;
    public float averageGain = 0f;

    public Color modeActionMoneyAdd;
    public Color modeActionMoneySubtract;

    /// <summary>
    /// Staged cost or refund of the current mode action. Each Update method starts by zeroing it,
    /// and the apply methods zero it after use.
    /// </summary>
    private float actionModeMoney = 0f;

    private UIManager uiManager;
    private Game gameComponent;

    private GameObject game;
    private GameObject modeActionMoney;
    private GameObject confirmButton;


    private void Awake()
    {
        modeActionMoney = GameObject.Find("ModeActionMoney");
        uiManager = GameObject.Find("UI").GetComponent<UIManager>();
        game = GameObject.Find("Game");
        confirmButton = GameObject.Find("ConfirmEditButton");
        gameComponent = game.GetComponent<Game>();
    }

    private void Start()
    {
        UpdateMoneyUI();
    }

    public void SubtractValue(float value, string type)
    {
        totalMoney -= value;

        // Only the total is clamped at zero; totalMoneyAvg is not.
        if (totalMoney < 0)
        {
            totalMoney = 0;
        }

        if (type == "TO_AVG")
        {
            totalMoneyAvg -= value;
        }

        UpdateMoneyUI();
    }

    public void SubtractActionModeValue()
    {
        SubtractValue(actionModeMoney, "ACTION_MODE_VALUE");
        actionModeMoney = 0f;
    }

    public void AddActionModeValue()
    {
        // Destroy refunds only a fraction: a staged 1000 with destroyReturnPercentage 0.5 adds
        // 500.
        AddValue((actionModeMoney * destroyReturnPercentage), "ACTION_MODE_VALUE");
        actionModeMoney = 0f;
    }

    public void AddValue(float value, string type)
    {
        totalMoney += value;

        if (type == "TO_AVG")
        {
            totalMoneyAvg += value;
        }

        UpdateMoneyUI();
    }

    public void UpdateUnlockCost(int count)
    {
        actionModeMoney = 0f;
        int unlockAmount = game.GetComponent<Unlock>().unlockCount;

        // Each further unlock costs more. With unlockBaseCost 100, two unlocks already done and
        // count 2, line Id 0 gives 100*3 + 100*4 = 700, while line Id 1 multiplies each term by 10
        // for 7000.
        for (int i = 1; i <= count; i++)
        {
            int assemblyLineMultiplier = gameComponent.assemblyLineSelected.Id * 10;

            // Line Id 0 would give a zero multiplier, so it is priced without one.
            if (assemblyLineMultiplier != 0)
            {
                actionModeMoney += unlockBaseCost * (unlockAmount + i) * assemblyLineMultiplier;
            }
            else
            {
                actionModeMoney += unlockBaseCost * (unlockAmount + i);
            }
        }

        modeActionMoneyValue = actionModeMoney;
        var modeActionMoneyText = modeActionMoney.transform.GetChild(0).GetComponent<Text>();
        modeActionMoneyText.text = "-" + modeActionMoneyValue.TransformNumberToSuffixes(100_000);
        modeActionMoneyText.color = modeActionMoneySubtract;

        CheckIfCanConfirm();
    }

    public void UpdateBuildCost(int count)
    {
        actionModeMoney = 0f;
        var machineID = game.GetComponent<Build>().machineID;

        // First throws if machineID has no entry in MachineValues.
        float buildCost = MachineValues
            .Instance
            .machines
            .Where(machine => machine.machineID == machineID)
            .Select(machine => machine.buildCost)
            .First();

        actionModeMoney = buildCost * count;

        modeActionMoneyValue = actionModeMoney;
        var modeActionMoneyText = modeActionMoney.transform.GetChild(0).GetComponent<Text>();
        modeActionMoneyText.text = "-" + modeActionMoneyValue.TransformNumberToSuffixes(100_000);
        modeActionMoneyText.color = modeActionMoneySubtract;

        CheckIfCanConfirm();
    }

    public void UpdateDestroyMoneyGained(Vector2[] selectedPos)
    {
        actionModeMoney = 0f;
        GameObject[] machinesInGame = GameObject.FindGameObjectsWithTag("Machine");

        foreach (Vector2 pos in selectedPos)
        {
            string id = machinesInGame
                .Where(machine => machine.GetComponent<MachineController>().gameGridPosition == new Vector2(pos.y, pos.x))
                .Select(machine => machine.GetComponent<MachineController>().machineId)
                .First();

            actionModeMoney += MachineValues
                .Instance
                .machines
                .Where(machine => machine.machineID == id)
                .Select(machine => machine.buildCost)
                .First();
        }

        // The full build cost is staged, but the label shows only the share that will be returned.
        // No confirm check is made here.
        modeActionMoneyValue = actionModeMoney;
        var modeActionMoneyText = modeActionMoney.transform.GetChild(0).GetComponent<Text>();
        modeActionMoneyText.text = "+" + (modeActionMoneyValue * destroyReturnPercentage).TransformNumberToSuffixes(100_000);
        modeActionMoneyText.color = modeActionMoneyAdd;
    }

    public void ResetCost()
    {
        modeActionMoneyValue = 0f;
        actionModeMoney = 0;
    }

    private void CheckIfCanConfirm()
    {
        // Money equal to the cost still allows confirming.
        if (totalMoney < modeActionMoneyValue)
        {
            confirmButton.GetComponent<Button>().interactable = false;
        }
        else
        {
            confirmButton.GetComponent<Button>().interactable = true;
        }
    }

    private void UpdateMoneyUI()
    {
        uiManager.UpdateMoneyUI(totalMoney);
    }
}
