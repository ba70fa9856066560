/*
 * Defines the upgrades sold in the upgrade shop. An Upgrade names the machine it targets, the
 * effect it applies (one of the method strings that UpgradeListItem.Click switches on), a
 * description, its price, the amount of the effect and whether it was bought. UpgradeValues keeps
 * the shared list, which SetValues fills.
 */
using System.Collections.Generic;

public class Upgrade
{
    public string id, machineID, method, description;
    public float cost, value;
    public bool isUnlocked;

    /// <summary>
    /// Also used by Newtonsoft.Json when loading; the parameter names match the saved field names.
    /// </summary>
    public Upgrade(string id, string machineID, string method, string description, float cost, float value, bool isUnlocked)
    {
        this.id = id;
        this.machineID = machineID;
        this.method = method;
        this.description = description;
        this.cost = cost;
        this.value = value;
        this.isUnlocked = isUnlocked;
    }
}

public class UpgradeValues
{
    private static UpgradeValues instance = null;
    public List<Upgrade> upgrades = new List<Upgrade>();

    private UpgradeValues() {}

    public static UpgradeValues Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new UpgradeValues();
            }

            return instance;
        }
    }

    /// <summary>
    /// Empties the list, so SetValues must run again.
    /// </summary>
    public static void Reset()
    {
        instance = new UpgradeValues();
    }

    /// <summary>
    /// Each entry's arguments are id, target machine, method, description, price, amount of the
    /// effect and whether it is already bought. Calling it again without a Reset adds every entry a
    /// second time.
    /// </summary>
    public void SetValues()
    {
        // Starter from 2s to 1s and cutter from 3s to 2s per action.
        upgrades.Add(new Upgrade("STARTER_ACTION_TIME_1", "STARTER", "DECREASE_ACTION_TIME", "Starters spawn 0.5s faster (I)", 500, 0.5f, false));
        upgrades.Add(new Upgrade("STARTER_ACTION_TIME_2", "STARTER", "DECREASE_ACTION_TIME", "Starters spawn 0.5s faster (II)", 25000, 0.5f, false));
        upgrades.Add(new Upgrade("CUTTER_ACTION_TIME_1", "CUTTER", "DECREASE_ACTION_TIME", "Cutters cut 1s faster", 10000, 1, false));

        // Roller from 1 to 0 and starter from 2 to 1 per action.
        upgrades.Add(new Upgrade("ROLLER_ELECTRICITY_COST_1", "ROLLER", "DECREASE_ELECTRICITY_COST", "Rollers use 1 less electricity", 2000, 1, false));
        upgrades.Add(new Upgrade("STARTER_ELECTRICITY_COST_1", "STARTER", "DECREASE_ELECTRICITY_COST", "Starters use 1 less electricity", 5000, 1, false));

        // The last three effects ignore the machine id.
        upgrades.Add(new Upgrade("STARTER_LIMIT_1", "STARTER", "INCREASE_STARTER_LIMIT", "2 more starters per assembly line", 50000, 2, false));
        upgrades.Add(new Upgrade("STARTER_SPAWN_1", "STARTER", "INCREASE_STARTER_SPAWN", "Starters spawn 1 more resource (I)", 100000, 1, false));
        upgrades.Add(new Upgrade("STARTER_SPAWN_2", "STARTER", "INCREASE_STARTER_SPAWN", "Starters spawn 1 more resource (II)", 1000000, 1, false));
        // Together they raise the transporter limit from 20 to 30, the number of lines in
        // TransporterLineValues.
        upgrades.Add(new Upgrade("TRANSPORTER_LIMIT_1", "TRANSPORTER_INPUT", "INCREASE_TRANSPORTER_LIMIT", "5 more transporter inputs and outputs (I)", 500000, 5, false));
        upgrades.Add(new Upgrade("TRANSPORTER_LIMIT_2", "TRANSPORTER_INPUT", "INCREASE_TRANSPORTER_LIMIT", "5 more transporter inputs and outputs (II)", 5000000, 5, false));
    }
}
