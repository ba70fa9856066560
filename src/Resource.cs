/*
 * Defines the resources that move along the assembly lines. A Resource carries its sell value, its
 * spawn cost, how many pieces it stands for, an unlock flag, its id and display name, and the
 * machine and resource it is made from. ResourceValues keeps the shared list of every resource
 * except NONE, which BlueprintValues.ResourceNone makes itself. The list must be set up before
 * BlueprintValues.SetValues runs, since that copies its entries.
 */
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;

public class Resource
{
    public float value, cost;
    public int quantity;
    public bool isUnlocked;
    public string id, name, fromMachine, fromResource;

    /// <summary>
    /// Also used by Newtonsoft.Json when loading; the parameter names match the saved field names.
    /// </summary>
    [JsonConstructor]
    public Resource(float value, float cost, int quantity, bool isUnlocked, string id, string name, string fromMachine, string fromResource)
    {
        this.value = value;
        this.cost = cost;
        this.quantity = quantity;
        this.isUnlocked = isUnlocked;
        this.id = id;
        this.name = name;
        this.fromMachine = fromMachine;
        this.fromResource = fromResource;
    }

    /// <summary>
    /// Field by field copy, so changing the copy's quantity leaves the original alone.
    /// </summary>
    public Resource(Resource other) : this(other.value, other.cost, other.quantity, other.isUnlocked, other.id, other.name, other.fromMachine, other.fromResource)
    {
    }
}

public class ResourceValues
{
    private static ResourceValues instance = null;
    public List<Resource> resources = new List<Resource>();

    private ResourceValues() {}

    public static ResourceValues Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new ResourceValues();
            }

            return instance;
        }
    }

    /// <summary>
    /// Empties the list, so SetValues must run again.
    /// </summary>
    public static void Reset()
    {
        instance = new ResourceValues();
    }

    /// <summary>
    /// Each entry's arguments are sell value, spawn cost, quantity, whether it starts unlocked, id,
    /// display name, the machine that makes it and the basic resource it is made from. Calling it
    /// again without a Reset adds every entry a second time.
    /// </summary>
    public void SetValues()
    {
        // The basic resources, the only ones a starter spawns and the only ones with a spawn cost.
        resources.Add(new Resource(12, 5, 1, true, "IRON", "Iron", "STARTER", string.Empty));
        resources.Add(new Resource(25, 10, 1, true, "GOLD", "Gold", "STARTER", string.Empty));
        resources.Add(new Resource(50, 20, 1, true, "COPPER", "Copper", "STARTER", string.Empty));
        resources.Add(new Resource(100, 40, 1, true, "ALUMINIUM", "Aluminium", "STARTER", string.Empty));
        resources.Add(new Resource(200, 80, 1, true, "DIAMOND", "Diamond", "STARTER", string.Empty));

        // One form of each basic resource per transforming machine, found through fromMachine and
        // fromResource. Plates start locked; Game.Start unlocks them.
        resources.Add(new Resource(24, 0, 1, true, "IRON_GEAR", "Iron Gear", "CUTTER", "IRON"));
        resources.Add(new Resource(50, 0, 1, true, "GOLD_GEAR", "Gold Gear", "CUTTER", "GOLD"));
        resources.Add(new Resource(100, 0, 1, true, "COPPER_GEAR", "Copper Gear", "CUTTER", "COPPER"));
        resources.Add(new Resource(200, 0, 1, true, "ALUMINIUM_GEAR", "Aluminium Gear", "CUTTER", "ALUMINIUM"));
        resources.Add(new Resource(400, 0, 1, true, "DIAMOND_GEAR", "Diamond Gear", "CUTTER", "DIAMOND"));

        resources.Add(new Resource(24, 0, 1, true, "IRON_WIRE", "Iron Wire", "WIRE_DRAWER", "IRON"));
        resources.Add(new Resource(50, 0, 1, true, "GOLD_WIRE", "Gold Wire", "WIRE_DRAWER", "GOLD"));
        resources.Add(new Resource(100, 0, 1, true, "COPPER_WIRE", "Copper Wire", "WIRE_DRAWER", "COPPER"));
        resources.Add(new Resource(200, 0, 1, true, "ALUMINIUM_WIRE", "Aluminium Wire", "WIRE_DRAWER", "ALUMINIUM"));
        resources.Add(new Resource(400, 0, 1, true, "DIAMOND_WIRE", "Diamond Wire", "WIRE_DRAWER", "DIAMOND"));

        resources.Add(new Resource(36, 0, 1, true, "IRON_LIQUID", "Iron Liquid", "FURNACE", "IRON"));
        resources.Add(new Resource(75, 0, 1, true, "GOLD_LIQUID", "Gold Liquid", "FURNACE", "GOLD"));
        resources.Add(new Resource(150, 0, 1, true, "COPPER_LIQUID", "Copper Liquid", "FURNACE", "COPPER"));
        resources.Add(new Resource(300, 0, 1, true, "ALUMINIUM_LIQUID", "Aluminium Liquid", "FURNACE", "ALUMINIUM"));
        resources.Add(new Resource(600, 0, 1, true, "DIAMOND_LIQUID", "Diamond Liquid", "FURNACE", "DIAMOND"));

        resources.Add(new Resource(48, 0, 1, false, "IRON_PLATE", "Iron Plate", "HYDRAULIC_PRESS", "IRON"));
        resources.Add(new Resource(100, 0, 1, false, "GOLD_PLATE", "Gold Plate", "HYDRAULIC_PRESS", "GOLD"));
        resources.Add(new Resource(200, 0, 1, false, "COPPER_PLATE", "Copper Plate", "HYDRAULIC_PRESS", "COPPER"));
        resources.Add(new Resource(400, 0, 1, false, "ALUMINIUM_PLATE", "Aluminium Plate", "HYDRAULIC_PRESS", "ALUMINIUM"));
        resources.Add(new Resource(800, 0, 1, false, "DIAMOND_PLATE", "Diamond Plate", "HYDRAULIC_PRESS", "DIAMOND"));

        // Crafting results in the order of BlueprintValues.SetValues. Each is worth about 1.5 times
        // the summed value of its recipe inputs, rounded up to three significant digits.
        resources.Add(new Resource(147, 0, 1, false, "ENGINE", "Engine", "CRAFTER", string.Empty));
        resources.Add(new Resource(338, 0, 1, false, "CIRCUIT", "Circuit", "CRAFTER", string.Empty));
        resources.Add(new Resource(1320, 0, 1, false, "PROCESSOR", "Processor", "CRAFTER", string.Empty));
        resources.Add(new Resource(4490, 0, 1, false, "COMPUTER", "Computer", "CRAFTER", string.Empty));
        resources.Add(new Resource(261, 0, 1, false, "CLOCK", "Clock", "CRAFTER", string.Empty));
        resources.Add(new Resource(1130, 0, 1, false, "DRILL", "Drill", "CRAFTER", string.Empty));
        resources.Add(new Resource(671, 0, 1, false, "WASHING_MACHINE", "Washing Machine", "CRAFTER", string.Empty));
        resources.Add(new Resource(525, 0, 1, false, "HEATER_PLATE", "Heater Plate", "CRAFTER", string.Empty));
        resources.Add(new Resource(413, 0, 1, false, "COOLER_PLATE", "Cooler Plate", "CRAFTER", string.Empty));
        resources.Add(new Resource(1020, 0, 1, false, "TOASTER", "Toaster", "CRAFTER", string.Empty));
        resources.Add(new Resource(860, 0, 1, false, "GRILL", "Grill", "CRAFTER", string.Empty));
        resources.Add(new Resource(3130, 0, 1, false, "FRIDGE", "Fridge", "CRAFTER", string.Empty));
        resources.Add(new Resource(807, 0, 1, false, "AIR_CONDITIONER", "Air Conditioner", "CRAFTER", string.Empty));
        resources.Add(new Resource(336, 0, 1, false, "LIGHT_BULB", "Light Bulb", "CRAFTER", string.Empty));
        resources.Add(new Resource(882, 0, 1, false, "SOLAR_PANEL", "Solar Panel", "CRAFTER", string.Empty));
        resources.Add(new Resource(1110, 0, 1, false, "BATTERY", "Battery", "CRAFTER", string.Empty));
        resources.Add(new Resource(3950, 0, 1, false, "SMARTPHONE", "Smartphone", "CRAFTER", string.Empty));
        resources.Add(new Resource(4250, 0, 1, false, "TABLET", "Tablet", "CRAFTER", string.Empty));
        resources.Add(new Resource(2420, 0, 1, false, "ANTENNA", "Antenna", "CRAFTER", string.Empty));
        resources.Add(new Resource(5810, 0, 1, false, "RADIO", "Radio", "CRAFTER", string.Empty));
        resources.Add(new Resource(2720, 0, 1, false, "TV", "TV", "CRAFTER", string.Empty));
        resources.Add(new Resource(1070, 0, 1, false, "POWER_SUPPLY", "Power Supply", "CRAFTER", string.Empty));
        resources.Add(new Resource(1190, 0, 1, false, "HEADPHONES", "Headphones", "CRAFTER", string.Empty));
        resources.Add(new Resource(3720, 0, 1, false, "SPEAKERS", "Speakers", "CRAFTER", string.Empty));
        resources.Add(new Resource(9690, 0, 1, false, "DRONE", "Drone", "CRAFTER", string.Empty));
        resources.Add(new Resource(5240, 0, 1, false, "SMART_WATCH", "Smart Watch", "CRAFTER", string.Empty));
        resources.Add(new Resource(13000, 0, 1, false, "MICROWAVE", "Microwave", "CRAFTER", string.Empty));
        resources.Add(new Resource(8780, 0, 1, false, "OVEN", "Oven", "CRAFTER", string.Empty));
        resources.Add(new Resource(13000, 0, 1, false, "WATER_HEATER", "Water Heater", "CRAFTER", string.Empty));
        resources.Add(new Resource(3140, 0, 1, false, "GENERATOR", "Generator", "CRAFTER", string.Empty));
        resources.Add(new Resource(3520, 0, 1, false, "JACKHAMMER", "Jackhammer", "CRAFTER", string.Empty));
        resources.Add(new Resource(12400, 0, 1, false, "ELECTRIC_BOARD", "Electric Board", "CRAFTER", string.Empty));
        resources.Add(new Resource(900, 0, 1, false, "RAILWAY", "Railway", "CRAFTER", string.Empty));
        resources.Add(new Resource(25100, 0, 1, false, "LAZER", "Laser", "CRAFTER", string.Empty));
        resources.Add(new Resource(13500, 0, 1, false, "SERVER_RACK", "Server Rack", "CRAFTER", string.Empty));
        resources.Add(new Resource(405000, 0, 1, false, "SUPER_COMPUTER", "Super Computer", "CRAFTER", string.Empty));
        resources.Add(new Resource(36400, 0, 1, false, "ADVANCED_ENGINE", "Advanced Engine", "CRAFTER", string.Empty));
        resources.Add(new Resource(613000, 0, 1, false, "ELECTRIC_ENGINE", "Electric Engine", "CRAFTER", string.Empty));
        resources.Add(new Resource(163000, 0, 1, false, "ELECTRIC_GENERATOR", "Electric Generator", "CRAFTER", string.Empty));
        resources.Add(new Resource(2460000, 0, 1, false, "AI_PROCESSOR", "AI Processor", "CRAFTER", string.Empty));
        resources.Add(new Resource(3720000, 0, 1, false, "AI_ROBOT_HEAD", "AI Robot Head", "CRAFTER", string.Empty));
        resources.Add(new Resource(1230000, 0, 1, false, "AI_ROBOT_BODY", "AI Robot Body", "CRAFTER", string.Empty));
        resources.Add(new Resource(7430000, 0, 1, false, "AI_ROBOT", "AI Robot", "CRAFTER", string.Empty));
    }

    /// <summary>
    /// Returns the shared entry itself, not a copy, or null when no resource has that id.
    /// </summary>
    public Resource GetResource(string id)
    {
        return resources.FirstOrDefault(r => r.id == id);
    }
}
