/*
 * Drives the panel for a machine with two resource slots, mirroring a SelectorMultiController's
 * left and right choices into two image-and-text slots plus an electricity cost label. The string
 * field side is the shared state that picks which slot SetSelectedResource and
 * RemoveResourceSelected act on. SelectLeftResource or SelectRightResource writes it before
 * opening the resource list, and the list later calls back into one of those two methods.
 * ShowInformation also writes side while redrawing, so after it runs side holds the last selected
 * slot, which is RIGHT when both are set.
 */
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class MultiSelectorMachineUIManager : MonoBehaviour
{
    public Sprite noResourceSelected;
    /// <summary>
    /// Holds LEFT or RIGHT; any other value makes SetSelectedResource and RemoveResourceSelected do
    /// nothing.
    /// </summary>
    public string side;

    private UIManager uiManager;
    private GameObject machine;
    private Game game;
    private SoundManager soundManager;

    void Start()
    {
        uiManager = GameObject.Find("UI").GetComponent<UIManager>();
        game = GameObject.Find("Game").GetComponent<Game>();
        soundManager = GameObject.Find("Game").GetComponent<SoundManager>();
    }

    public void Open(GameObject machine)
    {
        this.machine = machine;
        ShowInformation();
    }

    /// <summary>
    /// Child 0 is the left slot and child 1 the right slot, each with an Image at child 0 and a
    /// Text at child 1; child 2 shows the cost. A selected slot is redrawn through
    /// SetSelectedResource, which also hands the stored resource back to the controller through
    /// SetSelectedResources.
    /// </summary>
    public void ShowInformation()
    {
        bool isLeftResourceSelected = machine.GetComponent<SelectorMultiController>().isLeftResourceSelected;
        if (isLeftResourceSelected)
        {
            side = "LEFT";

            SetSelectedResource(machine.GetComponent<SelectorMultiController>().leftResourceToSelect);
        }
        else
        {
            transform.GetChild(0).GetChild(0).GetComponent<Image>().sprite = noResourceSelected;
            transform.GetChild(0).GetChild(1).GetComponent<Text>().text = "Select";
        }

        bool isRightResourceSelected = machine.GetComponent<SelectorMultiController>().isRightResourceSelected;
        if (isRightResourceSelected)
        {
            side = "RIGHT";

            SetSelectedResource(machine.GetComponent<SelectorMultiController>().rightResourceToSelect);
        }
        else
        {
            transform.GetChild(1).GetChild(0).GetComponent<Image>().sprite = noResourceSelected;
            transform.GetChild(1).GetChild(1).GetComponent<Text>().text = "Select";
        }

        transform.GetChild(2).GetComponent<Text>().text = machine.GetComponent<MachineController>().electricityCost
            .ToString();
    }

    /// <summary>
    /// The sprite is the entry in game.resourceSprites named RESOURCES_ plus the resource id. First
    /// throws if none matches, so every selectable id needs such a sprite.
    /// </summary>
    public void SetSelectedResource(Resource resource)
    {
        switch (side)
        {
            case "LEFT":
                transform.GetChild(0).GetChild(0).GetComponent<Image>().sprite =
                    game.resourceSprites.Where(s => s.name == "RESOURCES_" + resource.id).First();
                transform.GetChild(0).GetChild(1).GetComponent<Text>().text = resource.name;
                machine.GetComponent<SelectorMultiController>().SetSelectedResources(resource, side);
                break;
            case "RIGHT":
                transform.GetChild(1).GetChild(0).GetComponent<Image>().sprite =
                    game.resourceSprites.Where(s => s.name == "RESOURCES_" + resource.id).First();
                transform.GetChild(1).GetChild(1).GetComponent<Text>().text = resource.name;
                machine.GetComponent<SelectorMultiController>().SetSelectedResources(resource, side);
                break;
        }
    }

    /// <summary>
    /// Clears the selection on the controller directly rather than through SetSelectedResources,
    /// then redraws so the cleared slot falls back to the placeholder sprite and Select.
    /// </summary>
    public void RemoveResourceSelected()
    {
        switch (side)
        {
            case "LEFT":
                var selectorMultiController = machine.GetComponent<SelectorMultiController>();
                selectorMultiController.isLeftResourceSelected = false;
                selectorMultiController.leftResourceToSelect = null;
                break;
            case "RIGHT":
                selectorMultiController = machine.GetComponent<SelectorMultiController>();
                selectorMultiController.isRightResourceSelected = false;
                selectorMultiController.rightResourceToSelect = null;
                break;
        }

        ShowInformation();
    }

    /// <summary>
    /// Records the slot before opening the list, so the resource picked there lands in the left
    /// slot.
    /// </summary>
    public void SelectLeftResource()
    {
        side = "LEFT";
        uiManager.OpenResourceSelectionUI(machine);
        soundManager.ButtonClick();
    }

    public void SelectRightResource()
    {
        side = "RIGHT";
        uiManager.OpenResourceSelectionUI(machine);
        soundManager.ButtonClick();
    }
}
