/*
 * Drives the starter machine panel, which shows the selected resource's sprite and name, the
 * electricity cost, the action time and a spawn quantity the player can raise or lower. Open
 * caches the machine's StarterController and MachineController, which every later method relies
 * on. Choices from the resource list arrive through SetSelectedResource and
 * RemoveResourceSelected.
 */
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class StarterMachineUIManager : MonoBehaviour
{
    public Sprite noResourceSelected;

    private UnityEngine.UI.Text electricityCost;
    private UnityEngine.UI.Text actionTime;
    private UIManager uiManager;
    private GameObject machine;
    private SoundManager soundManager;

    private TextMeshProUGUI spawnQuantity;

    private MachineController machineController;
    private StarterController starterController;

    void Start()
    {
        uiManager = GameObject.Find("UI").GetComponent<UIManager>();
        soundManager = GameObject.Find("Game").GetComponent<SoundManager>();

        // Child 1 shows the electricity cost, child 2 the action time, and child 2 of child 3 the
        // spawn quantity. These are read in Start, so ShowInformation needs Start to have run.
        electricityCost = transform.GetChild(1).GetComponent<UnityEngine.UI.Text>();
        actionTime = transform.GetChild(2).GetComponent<UnityEngine.UI.Text>();
        spawnQuantity = transform.GetChild(3).GetChild(2).GetComponent<TextMeshProUGUI>();
    }

    public void Open(GameObject machine)
    {
        this.machine = machine;
        starterController = machine.GetComponent<StarterController>();
        machineController = machine.GetComponent<MachineController>();
        ShowInformation();
    }

    /// <summary>
    /// Uses SetSelectedResourceUI rather than SetSelectedResource, so redrawing only changes the
    /// display and does not pass the resource to the controller again.
    /// </summary>
    public void ShowInformation()
    {
        bool isResourceSelected = machine.GetComponent<StarterController>().isResourceSelected;
        if (isResourceSelected)
        {
            SetSelectedResourceUI(machine.GetComponent<StarterController>().resourceSelected);
        }
        else
        {
            transform.GetChild(0).GetChild(0).GetComponent<Image>().sprite = noResourceSelected;
            transform.GetChild(0).GetChild(1).GetComponent<UnityEngine.UI.Text>().text = "Select";
        }

        electricityCost.text = machineController.electricityCost.ToString();
        actionTime.text = machineController.actionTime + "s";
        spawnQuantity.text = starterController.spawnQuantity.ToString();
    }

    /// <summary>
    /// Updates the controller first, then the slot's sprite and name.
    /// </summary>
    public void SetSelectedResource(Resource resource)
    {
        machine.GetComponent<StarterController>().SetSelectedResource(resource);
        SetSelectedResourceUI(resource);
    }

    public void RemoveResourceSelected()
    {
        starterController.isResourceSelected = false;
        starterController.resourceSelected = null;
        ShowInformation();
    }

    public void SelectResource()
    {
        uiManager.OpenResourceSelectionUI(machine);
        soundManager.ButtonClick();
    }

    /// <summary>
    /// UP is capped by the STARTER_SPAWN preference and DOWN stops at 1. For example, with
    /// STARTER_SPAWN at 3 and a quantity of 3, UP leaves it at 3. GetInt returns 0 for a missing
    /// key, so UP then does nothing.
    /// </summary>
    public void ButtonClick(string button)
    {
        switch (button)
        {
            case "UP":
                if (starterController.spawnQuantity < PlayerPrefs.GetInt("STARTER_SPAWN"))
                {
                    starterController.spawnQuantity++;
                }

                break;
            case "DOWN":
                if (starterController.spawnQuantity > 1)
                {
                    starterController.spawnQuantity--;
                }

                break;
        }

        ShowInformation();
    }

    private void SetSelectedResourceUI(Resource resource)
    {
        // Sprites come from the Game that the StarterController refers to. First throws if none is
        // named RESOURCES_ plus the id.
        transform.GetChild(0).GetChild(0).GetComponent<Image>().sprite =
            machine.GetComponent<StarterController>().game.resourceSprites
                .Where(s => s.name == "RESOURCES_" + resource.id).First();
        transform.GetChild(0).GetChild(1).GetComponent<UnityEngine.UI.Text>().text = resource.name;
    }
}
