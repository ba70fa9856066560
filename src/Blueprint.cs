/*
 * Defines the crafting recipes. A Blueprint pairs one result with up to three requirement
 * resources, each carrying its required amount in quantity, plus an unlock flag and an unlock
 * price. BlueprintValues keeps the shared recipe list, which SetValues fills from copies of
 * entries in ResourceValues, so that list must already be set up. Recipes with fewer than three
 * inputs fill the empty slots with the NONE resource at quantity 0.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

public class Blueprint
{
    private bool isUnlocked;
    private float unlockCost;
    private Resource result;
    /// <summary>
    /// Always three slots, indexed 0 to 2, in the order the constructors receive the requirements.
    /// </summary>
    private Resource[] requirements = new Resource[3];

    /// <summary>
    /// Used when loading saved recipes. The requirement quantities arrive inside the loaded
    /// resources rather than as separate arguments.
    /// </summary>
    [JsonConstructor]
    public Blueprint(Resource result, Resource firstReq, Resource secondReq, Resource thirdReq, bool isUnlocked, float unlockCost)
    {
        this.result = result;
        this.isUnlocked = isUnlocked;
        this.unlockCost = unlockCost;
        this.requirements[0] = firstReq;
        this.requirements[1] = secondReq;
        this.requirements[2] = thirdReq;
    }

    /// <summary>
    /// Writes each quantity into the Resource object passed in, so callers pass their own copies.
    /// For example, ENGINE stores 2 in its IRON_GEAR slot, 1 in GOLD_GEAR and 0 in NONE.
    /// </summary>
    public Blueprint(Resource result, Resource firstReq, int firstReqQnt, Resource secondReq, int secondReqQnt, Resource thirdReq, int thirdReqQnt, bool isUnlocked, float unlockCost)
    {
        this.result = result;
        this.isUnlocked = isUnlocked;
        this.unlockCost = unlockCost;
        this.requirements[0] = firstReq;
        this.requirements[1] = secondReq;
        this.requirements[2] = thirdReq;
        this.requirements[0].quantity = firstReqQnt;
        this.requirements[1].quantity = secondReqQnt;
        this.requirements[2].quantity = thirdReqQnt;
    }

    #region Get/Set
    public bool IsUnlocked { get => isUnlocked; set => isUnlocked = value; }
    public float UnlockCost { get => unlockCost; set => unlockCost = value; }
    public Resource Result { get => result; set => result = value; }
    /// <summary>
    /// Setting this replaces the whole array, so its length is no longer held at three.
    /// </summary>
    public Resource[] Requirements { get => requirements; set => requirements = value; }
    #endregion
}

public class BlueprintValues
{
    private static BlueprintValues instance = null;
    public List<Blueprint> blueprints = new List<Blueprint>();

    private BlueprintValues(){}

    public static BlueprintValues Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new BlueprintValues();
            }

            return instance;
        }
    }

    /// <summary>
    /// Empties the recipe list, so SetValues must run again. Running SetValues twice without a
    /// Reset appends every recipe a second time.
    /// </summary>
    public static void Reset()
    {
        instance = new BlueprintValues();
    }

    /// <summary>
    /// Each recipe's arguments are the result, then three pairs of requirement and amount, then
    /// whether it starts unlocked and its unlock price. List order does not follow dependencies:
    /// COMPUTER needs POWER_SUPPLY, which is added later.
    /// </summary>
    public void SetValues()
    {
        // ENGINE takes 2 IRON_GEAR and 1 GOLD_GEAR, with NONE at 0 in the third slot, and costs
        // 360000 to unlock.
        blueprints.Add(new Blueprint(GetResource("ENGINE"), GetResource("IRON_GEAR"), 2, GetResource("GOLD_GEAR"), 1, ResourceNone(), 0, false, 360000f));
        // CIRCUIT is the only recipe here that starts unlocked, and many later recipes take it as
        // an input.
        blueprints.Add(new Blueprint(GetResource("CIRCUIT"), GetResource("COPPER_WIRE"), 2, GetResource("GOLD"), 1, ResourceNone(), 0, true, 300000f));

        // PROCESSOR builds on CIRCUIT and is itself an input to COMPUTER, SMARTPHONE, TABLET,
        // DRONE and SMART_WATCH.
        blueprints.Add(new Blueprint(GetResource("PROCESSOR"), GetResource("CIRCUIT"), 2, GetResource("ALUMINIUM"), 2, ResourceNone(), 0, false, 1320000));
        blueprints.Add(new Blueprint(GetResource("COMPUTER"), GetResource("PROCESSOR"), 1, GetResource("ALUMINIUM"), 6, GetResource("POWER_SUPPLY"), 1, false, 11000000));

        blueprints.Add(new Blueprint(GetResource("CLOCK"), GetResource("IRON"), 2, GetResource("GOLD"), 2, GetResource("COPPER_GEAR"), 1, false, 540000));
        blueprints.Add(new Blueprint(GetResource("DRILL"), GetResource("DIAMOND"), 2, GetResource("COPPER_GEAR"), 2, GetResource("ENGINE"), 1, false, 1500000));
        blueprints.Add(new Blueprint(GetResource("WASHING_MACHINE"), GetResource("ENGINE"), 1, GetResource("ALUMINIUM"), 2, GetResource("COPPER"), 2, false, 1100000));

        blueprints.Add(new Blueprint(GetResource("HEATER_PLATE"), GetResource("DIAMOND"), 1, GetResource("COPPER"), 1, GetResource("COPPER_WIRE"), 1, false, 360000));
        blueprints.Add(new Blueprint(GetResource("COOLER_PLATE"), GetResource("DIAMOND"), 1, GetResource("GOLD"), 1, GetResource("GOLD_WIRE"), 1, false, 360000));
        blueprints.Add(new Blueprint(GetResource("TOASTER"), GetResource("HEATER_PLATE"), 1, GetResource("ALUMINIUM"), 1, GetResource("COPPER"), 1, false, 900000));
        blueprints.Add(new Blueprint(GetResource("GRILL"), GetResource("HEATER_PLATE"), 1, GetResource("IRON"), 4, ResourceNone(), 0, false, 600000));
        blueprints.Add(new Blueprint(GetResource("FRIDGE"), GetResource("COOLER_PLATE"), 1, GetResource("ALUMINIUM"), 6, GetResource("POWER_SUPPLY"), 1, false, 7400000));
        blueprints.Add(new Blueprint(GetResource("AIR_CONDITIONER"), GetResource("COOLER_PLATE"), 1, GetResource("GOLD"), 1, GetResource("ALUMINIUM"), 1, false, 900000));

        blueprints.Add(new Blueprint(GetResource("LIGHT_BULB"), GetResource("IRON"), 2, GetResource("COPPER_WIRE"), 2, ResourceNone(), 0, false, 360000));
        blueprints.Add(new Blueprint(GetResource("SOLAR_PANEL"), GetResource("CIRCUIT"), 1, GetResource("GOLD"), 2, GetResource("DIAMOND"), 1, false, 1170000));
        // BATTERY feeds SMARTPHONE, TABLET, RADIO, DRONE, LAZER, ELECTRIC_ENGINE and
        // ELECTRIC_GENERATOR.
        blueprints.Add(new Blueprint(GetResource("BATTERY"), GetResource("CIRCUIT"), 1, GetResource("ALUMINIUM"), 1, GetResource("ALUMINIUM_LIQUID"), 1, false, 1050000));
        
        blueprints.Add(new Blueprint(GetResource("SMARTPHONE"), GetResource("PROCESSOR"), 1, GetResource("BATTERY"), 1, GetResource("ALUMINIUM"), 2, false, 7300000));
        blueprints.Add(new Blueprint(GetResource("TABLET"), GetResource("PROCESSOR"), 1, GetResource("BATTERY"), 1, GetResource("ALUMINIUM"), 4, false, 7600000));
        blueprints.Add(new Blueprint(GetResource("ANTENNA"), GetResource("DIAMOND_WIRE"), 4, GetResource("IRON"), 1, ResourceNone(), 0, false, 540000));
        blueprints.Add(new Blueprint(GetResource("RADIO"), GetResource("CIRCUIT"), 1, GetResource("ANTENNA"), 1, GetResource("BATTERY"), 1, false, 5670000));
        blueprints.Add(new Blueprint(GetResource("TV"), GetResource("POWER_SUPPLY"), 1, GetResource("CIRCUIT"), 1, GetResource("ALUMINIUM"), 4, false, 7100000));
        // POWER_SUPPLY takes three inputs in amounts of 1, 3 and 3. It is also an input to
        // COMPUTER, FRIDGE and TV, which appear above it.
        blueprints.Add(new Blueprint(GetResource("POWER_SUPPLY"), GetResource("CIRCUIT"), 1, GetResource("COPPER_WIRE"), 3, GetResource("IRON_WIRE"), 3, false, 1920000));
        blueprints.Add(new Blueprint(GetResource("HEADPHONES"), GetResource("CIRCUIT"), 1, GetResource("GOLD_WIRE"), 1, GetResource("DIAMOND_WIRE"), 1, false, 1300000));
        blueprints.Add(new Blueprint(GetResource("SPEAKERS"), GetResource("CIRCUIT"), 2, GetResource("GOLD_WIRE"), 4, GetResource("DIAMOND_WIRE"), 4, false, 3300000));

        blueprints.Add(new Blueprint(GetResource("DRONE"), GetResource("BATTERY"), 2, GetResource("PROCESSOR"), 2, GetResource("ALUMINIUM_PLATE"), 4, false, 17220000));
        blueprints.Add(new Blueprint(GetResource("SMART_WATCH"), GetResource("PROCESSOR"), 2, GetResource("IRON_PLATE"), 1, GetResource("ALUMINIUM_PLATE"), 2, false, 10170000));
        // MICROWAVE and WATER_HEATER take the same inputs in the same amounts and differ only in
        // unlock price.
        blueprints.Add(new Blueprint(GetResource("MICROWAVE"), GetResource("HEATER_PLATE"), 5, GetResource("DIAMOND_PLATE"), 5, GetResource("ALUMINIUM_PLATE"), 5, false, 8070000));
        blueprints.Add(new Blueprint(GetResource("OVEN"), GetResource("HEATER_PLATE"), 10, GetResource("IRON_PLATE"), 10, GetResource("IRON"), 10, false, 27300000));
        blueprints.Add(new Blueprint(GetResource("WATER_HEATER"), GetResource("HEATER_PLATE"), 5, GetResource("DIAMOND_PLATE"), 5, GetResource("ALUMINIUM_PLATE"), 5, false, 12900000));
        
        blueprints.Add(new Blueprint(GetResource("GENERATOR"), GetResource("ENGINE"), 4, GetResource("GOLD_PLATE"), 5, GetResource("COPPER_PLATE"), 5, false, 11820000));
        blueprints.Add(new Blueprint(GetResource("JACKHAMMER"), GetResource("CIRCUIT"), 4, GetResource("DIAMOND"), 4, GetResource("IRON_PLATE"), 4, false, 6920000));
        blueprints.Add(new Blueprint(GetResource("ELECTRIC_BOARD"), GetResource("CIRCUIT"), 20, GetResource("COPPER_PLATE"), 6, GetResource("IRON_PLATE"), 6, false, 27000000));
        blueprints.Add(new Blueprint(GetResource("RAILWAY"), GetResource("IRON"), 10, GetResource("IRON_PLATE"), 10, ResourceNone(), 0, false, 8400000));
        blueprints.Add(new Blueprint(GetResource("LAZER"), GetResource("BATTERY"), 6, GetResource("DIAMOND_PLATE"), 10, GetResource("CIRCUIT"), 6, false, 31800000));
        blueprints.Add(new Blueprint(GetResource("SERVER_RACK"), GetResource("ALUMINIUM_PLATE"), 20, GetResource("ALUMINIUM"), 10, ResourceNone(), 0, false, 10600000));
        // SUPER_COMPUTER needs 30 COMPUTER and 10 SERVER_RACK, and each COMPUTER in turn needs a
        // PROCESSOR and a POWER_SUPPLY.
        blueprints.Add(new Blueprint(GetResource("SUPER_COMPUTER"), GetResource("COMPUTER"), 30, GetResource("SERVER_RACK"), 10, ResourceNone(), 0, false, 550000000));
        
        blueprints.Add(new Blueprint(GetResource("ADVANCED_ENGINE"), GetResource("ENGINE"), 50, GetResource("CIRCUIT"), 50, ResourceNone(), 0, false, 70000000));
        blueprints.Add(new Blueprint(GetResource("ELECTRIC_ENGINE"), GetResource("ADVANCED_ENGINE"), 10, GetResource("BATTERY"), 40, ResourceNone(), 0, false, 900000000));
        blueprints.Add(new Blueprint(GetResource("ELECTRIC_GENERATOR"), GetResource("GENERATOR"), 15, GetResource("CIRCUIT"), 50, GetResource("BATTERY"), 40, false, 470000000));
        
        // The top tier chains AI_PROCESSOR into AI_ROBOT_HEAD, ELECTRIC_ENGINE and
        // ELECTRIC_GENERATOR into AI_ROBOT_BODY, and head plus body into AI_ROBOT, which has the
        // highest price in the list.
        blueprints.Add(new Blueprint(GetResource("AI_PROCESSOR"), GetResource("SUPER_COMPUTER"), 4, GetResource("CIRCUIT"), 40, ResourceNone(), 0, false, 2500000000));
        blueprints.Add(new Blueprint(GetResource("AI_ROBOT_HEAD"), GetResource("AI_PROCESSOR"), 1, GetResource("ALUMINIUM"), 200, ResourceNone(), 0, false, 5000000000));
        blueprints.Add(new Blueprint(GetResource("AI_ROBOT_BODY"), GetResource("ELECTRIC_ENGINE"), 1, GetResource("ELECTRIC_GENERATOR"), 1, GetResource("ALUMINIUM"), 400, false, 2800000000));
        blueprints.Add(new Blueprint(GetResource("AI_ROBOT"), GetResource("AI_ROBOT_HEAD"), 1, GetResource("AI_ROBOT_BODY"), 1, ResourceNone(), 0, false, 15000000000));
    }

    /// <summary>
    /// Placeholder for an empty requirement slot. Each call returns a new object, so writing its
    /// quantity never affects another recipe.
    /// </summary>
    public Resource ResourceNone()
    {
        return new Resource(0, 0, 0, true, "NONE", "None", string.Empty, string.Empty);
    }

    /// <summary>
    /// A recipe that uses NONE as its result and as every input, with amounts of 0, locked and with
    /// no unlock price.
    /// </summary>
    public Blueprint EmptyBlueprint()
    {
        return new Blueprint(ResourceNone(), ResourceNone(), 0, ResourceNone(), 0, ResourceNone(), 0, false, 0);
    }

    /// <summary>
    /// Copies the ResourceValues entry field by field, so the Blueprint constructor's quantity
    /// writes land on the copy and not on the shared resource. Every call makes a fresh copy, so a
    /// resource used by several recipes, such as CIRCUIT, keeps a separate quantity in each.
    /// </summary>
    private Resource GetResource(string id)
    {
        return new Resource(ResourceValues.Instance.GetResource(id));
    }
}
