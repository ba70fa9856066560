/*
 * One entry in the machine build list. SetVariables stores a machine's data and draws two layers:
 * child 0 shows its image, name and build cost, and child 1 is an overlay with its name and unlock
 * cost that is hidden once the machine is unlocked. Click enters build mode for an unlocked
 * machine, or unlocks a locked one when money covers the cost, charging it, marking the shared
 * MachineValues entry and saving. CheckForMax dims and disables the entry when Game reports that
 * the starter or transporter limit is reached.
 */
using UnityEngine;
using UnityEngine.UI;

public class MachineBuildListItem : MonoBehaviour
{
    public bool isUnlocked;
    public float buildCost;
    public float unlockCost;
    public string machineID;
    public string machineName;
    public Sprite machineImage;
    
    private Game game;
    private Economy economy;
    private Transform child;
    private SoundManager soundManager;
    private GuidedTutorial guidedTutorial;

    private void Awake()
    {
        game = GameObject.Find("Game").GetComponent<Game>();
        economy = GameObject.Find("Game").GetComponent<Economy>();
        soundManager = GameObject.Find("Game").GetComponent<SoundManager>();
        child = transform.GetChild(0);

        // The tutorial object is looked up only while the saved tutorial phase is 4 or lower, and
        // Click checks the same condition before using it.
        if(PlayerPrefs.GetInt("GUIDED_TUTORIAL_PHASE") <= 4)
        {
            guidedTutorial = GameObject.Find("GuidedTutorial").GetComponent<GuidedTutorial>();
        }
    }

    public void CheckForMax()
    {
        // Starters are limited per selected assembly line, while transporter inputs and outputs
        // use flags on Game; every other machine is always made interactable.
        if(machineID == "STARTER" && game.assemblyLineSelected.IsMaxStarters)
        {
            SetNonInteractable();
        }
        else if(machineID == "TRANSPORTER_INPUT" && game.isMaxTransporterInputs)
        {
            SetNonInteractable();
        }
        else if (machineID == "TRANSPORTER_OUTPUT" && game.isMaxTransporterOutputs)
        {
            SetNonInteractable();
        }
        else
        {
            SetInteractable();
        }
    }

    public void SetVariables(bool isUnlocked, float buildCost, float unlockCost, string machineID, string machineName, Sprite machineImage)
    {
        this.isUnlocked = isUnlocked;
        this.buildCost = buildCost;
        this.unlockCost = unlockCost;
        this.machineID = machineID;
        this.machineName = machineName;
        this.machineImage = machineImage;

        ShowInformation();
    }

    public void Click()
    {
        if(isUnlocked)
        {
            GameObject.Find("Game").GetComponent<Game>().BuildModeOn(machineID);
        }
        else if (!isUnlocked && economy.totalMoney >= unlockCost)
        {
            Unlock();
        }

        // The click sound plays whether or not anything was built or unlocked, including when a
        // locked machine costs more than the player has.
        soundManager.ButtonClick();

        if(PlayerPrefs.GetInt("GUIDED_TUTORIAL_PHASE") <= 4)
        {
            // During the tutorial, clicking the starter or the seller entry ends the current
            // tutorial step.
            if (machineID == "STARTER")
            {
                guidedTutorial.DisableCurrentStep();
            }

            if (machineID == "SELLER")
            {
                guidedTutorial.DisableCurrentStep();
            }
        }
    }

    private void ShowInformation()
    {
        Transform container = gameObject.transform.GetChild(0);
        container.GetChild(0).GetComponent<Image>().sprite = machineImage;
        container.GetChild(1).GetComponent<Text>().text = machineName;
        // Build and unlock costs are formatted with Methods.TransformNumberToSuffixes, passing
        // 10000 as the second argument.
        container.GetChild(2).GetComponent<Text>().text = Methods.TransformNumberToSuffixes(buildCost, 10000);

        container = gameObject.transform.GetChild(1);
        container.GetChild(0).GetComponent<Text>().text = machineName;
        container.GetChild(1).GetComponent<Text>().text = Methods.TransformNumberToSuffixes(unlockCost, 10000);

        // At this point container is the locked overlay, so an unlocked machine hides it and shows
        // only the build layer.
        if (isUnlocked) container.gameObject.SetActive(false);
    }

    private void Unlock()
    {
        // The money is subtracted first, then the unlock is recorded in MachineValues and on this
        // item, and finally saved with SaveMachineValues.
        economy.SubtractValue(unlockCost, "NEW_MACHINE");
        // The id must be present in MachineValues; otherwise FindIndex returns -1 and the indexer
        // throws.
        int index = MachineValues.Instance.machines.FindIndex(m => m.machineID == machineID);
        MachineValues.Instance.machines[index].isUnlocked = true;
        isUnlocked = true;
        ShowInformation();
        GameObject.Find("Game").GetComponent<Data>().SaveMachineValues();
    }

    private void SetNonInteractable()
    {
        gameObject.GetComponent<Button>().interactable = false;
        // An alpha of 0.3 fades the image, name and cost while the button is disabled, and
        // SetInteractable restores alpha 1.
        child.GetChild(0).GetComponent<Image>().color = new Color(1, 1, 1, 0.3f);
        child.GetChild(1).GetComponent<Text>().color = new Color(1, 1, 1, 0.3f);
        child.GetChild(2).GetComponent<Text>().color = new Color(1, 1, 1, 0.3f);
    }

    private void SetInteractable()
    {
        gameObject.GetComponent<Button>().interactable = true;
        child.GetChild(0).GetComponent<Image>().color = new Color(1, 1, 1, 1);
        child.GetChild(1).GetComponent<Text>().color = new Color(1, 1, 1, 1);
        child.GetChild(2).GetComponent<Text>().color = new Color(1, 1, 1, 1);
    }
}
