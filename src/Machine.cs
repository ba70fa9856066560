/*
 * Plain record of one machine type: whether it is unlocked, its id, display name, electricity
 * cost, cycle time, build price and unlock price. The constructor takes electricityCost before
 * actionTime.
 */
using Newtonsoft.Json;

public class Machine
{
    public bool isUnlocked;
    public float buildCost, unlockCost;
    public float actionTime, electricityCost;
    public string machineID, machineName;

    public Machine(bool isUnlocked, string machineID, string machineName, float electricityCost, float actionTime, float buildCost, float unlockCost)
    {
        this.isUnlocked = isUnlocked;
        this.machineID = machineID;
        this.machineName = machineName;
        this.electricityCost = electricityCost;
        this.actionTime = actionTime;
        this.buildCost = buildCost;
        this.unlockCost = unlockCost;
    }
}
