/*
 * Keeps the shared list of machine types, one Machine record for each id in
 * MachineInformationValues. The starter, roller and seller start unlocked, since the guided
 * tutorial builds them first; the build list shows the others ordered by unlock price.
 */
using System.Collections.Generic;

public class MachineValues
{
    private static MachineValues instance = null;
    public List<Machine> machines = new List<Machine>();

    private MachineValues() {}

    public static MachineValues Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new MachineValues();
            }

            return instance;
        }
    }

    /// <summary>
    /// Empties the list, so SetValues must run again.
    /// </summary>
    public static void Reset()
    {
        instance = new MachineValues();
    }

    /// <summary>
    /// Each entry's arguments are whether it starts unlocked, id, display name, electricity cost
    /// charged per action, action time in seconds, build price and unlock price. Calling it again
    /// without a Reset adds every entry a second time.
    /// </summary>
    public void SetValues()
    {
        machines.Add(new Machine(true, "STARTER", "Starter", 2, 2, 100, 0));
        machines.Add(new Machine(true, "ROLLER", "Roller", 1, 1, 10, 0));
        machines.Add(new Machine(false, "TIMED_ROLLER", "Timed Roller", 1, 1, 50, 5000));
        // The two arms read actionTime as their rotation speed in degrees per second.
        machines.Add(new Machine(false, "ROBOTIC_ARM", "Robotic Arm", 2, 360, 500, 10000));
        machines.Add(new Machine(false, "SELECTOR_LEFT", "Left Selector", 1, 1, 200, 3000));
        machines.Add(new Machine(false, "SELECTOR_RIGHT", "Right Selector", 1, 1, 200, 3000));
        machines.Add(new Machine(false, "SELECTOR_MULTI", "Multi Selector", 2, 1, 400, 15000));
        machines.Add(new Machine(false, "CUTTER", "Cutter", 3, 3, 300, 1000));
        machines.Add(new Machine(false, "WIRE_DRAWER", "Wire Drawer", 3, 3, 400, 2000));
        machines.Add(new Machine(false, "FURNACE", "Furnace", 4, 3, 600, 7500));
        machines.Add(new Machine(false, "CRAFTER", "Crafter", 5, 5, 5000, 250000));
        // The seller never charges electricity.
        machines.Add(new Machine(true, "SELLER", "Seller", 0, 1, 100, 0));
        machines.Add(new Machine(false, "FILTERED_ROBOTIC_ARM", "Filtered Robotic Arm", 3, 360, 1000, 40000));
        machines.Add(new Machine(false, "HYDRAULIC_PRESS", "Hydraulic Press", 5, 3, 1000, 20000));
        machines.Add(new Machine(false, "SPLITTER", "Splitter", 1, 1, 200, 4000));
        machines.Add(new Machine(false, "SPLITTER_LEFT", "Left Splitter", 1, 1, 250, 6000));
        machines.Add(new Machine(false, "SPLITTER_RIGHT", "Right Splitter", 1, 1, 250, 6000));
        machines.Add(new Machine(false, "THREE_WAY_SPLITTER", "Three Way Splitter", 2, 1, 500, 25000));
        machines.Add(new Machine(false, "TRANSPORTER_INPUT", "Transporter Input", 2, 1, 2000, 100000));
        machines.Add(new Machine(false, "TRANSPORTER_OUTPUT", "Transporter Output", 2, 1, 2000, 100000));
    }
}
