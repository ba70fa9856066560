/*
 * Applies upgrades by changing machine values held in MachineValues or limits kept in PlayerPrefs.
 * SaveValues then saves machine and upgrade values and pushes the new values to machines already
 * in the game.
 */
using UnityEngine;

public static class UpgradeMethods
{
    public static void DecreaseElectricityCostByValue(string machineID, float value)
    {
        // The machineID must exist in MachineValues; otherwise FindIndex gives -1 and the indexer
        // then throws.
        int index = MachineValues.Instance.machines.FindIndex(m => m.machineID == machineID);
        MachineValues.Instance.machines[index].electricityCost -= value;
        SaveValues();
    }

    public static void DecreaseActionTimeByValue(string machineID, float value)
    {
        int index = MachineValues.Instance.machines.FindIndex(m => m.machineID == machineID);
        MachineValues.Instance.machines[index].actionTime -= value;
        SaveValues();
    }

    public static void IncreaseStarterLimit(int value)
    {
        GameObject gameObject = GameObject.Find("Game");

        // PlayerPrefs.GetInt returns 0 for a missing key, so the first increase sets the limit to
        // value itself.
        int maxStarters = PlayerPrefs.GetInt("MAX_STARTERS");
        PlayerPrefs.SetInt("MAX_STARTERS", maxStarters + value);

        // The limit just grew, so the game's max-starters flag is cleared.
        gameObject.GetComponent<Game>().SetIsMaxStarters(false);

        SaveValues();
    }

    public static void IncreaseStarterSpawn(int value)
    {
        int starterSpawn = PlayerPrefs.GetInt("STARTER_SPAWN");
        PlayerPrefs.SetInt("STARTER_SPAWN", starterSpawn + value);

        SaveValues();
    }

    public static void IncreaseTransporterLimit(int value)
    {
        Game game = GameObject.Find("Game").GetComponent<Game>();

        int maxTransporterInputs = PlayerPrefs.GetInt("MAX_TRANSPORTER_INPUT");
        int maxTransporterOutputs = PlayerPrefs.GetInt("MAX_TRANSPORTER_OUTPUT");
        PlayerPrefs.SetInt("MAX_TRANSPORTER_INPUT", maxTransporterInputs + value);
        PlayerPrefs.SetInt("MAX_TRANSPORTER_OUTPUT", maxTransporterOutputs + value);

        // Both transporter flags are cleared because both limits just grew.
        game.isMaxTransporterInputs = false;
        game.isMaxTransporterOutputs = false;
    }

    private static void SaveValues()
    {
        GameObject game = GameObject.Find("Game");

        game.GetComponent<Data>().SaveMachineValues();
        game.GetComponent<Data>().SaveUpgradeValues();

        game.GetComponent<Game>().UpdateMachinesInGameValues();
    }
}
