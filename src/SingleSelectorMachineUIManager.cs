/*
 * Drives the panel for a machine with one resource slot, showing the SelectorController's chosen
 * resource or a placeholder, plus the machine's electricity cost. Open must be called with the
 * machine first. The resource list then calls SetSelectedResource or RemoveResourceSelected, which
 * update both the slot and the controller.
 */
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class SingleSelectorMachineUIManager : MonoBehaviour
{
    public Sprite noResourceSelected;

    private Game game;
    private UIManager uiManager;
    private GameObject machine;
    private SoundManager soundManager;

    void Start()
    {
        soundManager = GameObject.Find("Game").GetComponent<SoundManager>();
    }

    /// <summary>
    /// game and uiManager are set in Awake, which runs before any Start, so they are ready when
    /// another script opens the panel.
    /// </summary>
    void Awake()
    {
        game = GameObject.Find("Game").GetComponent<Game>();
        uiManager = GameObject.Find("UI").GetComponent<UIManager>();
    }

    public void Open(GameObject machine)
    {
        this.machine = machine;
        ShowInformation();
    }

    /// <summary>
    /// A selected slot is redrawn through SetSelectedResource, so the stored resource is also
    /// passed to SelectResourceToSelect again.
    /// </summary>
    public void ShowInformation()
    {
        bool isResourceSelected = machine.GetComponent<SelectorController>().isResourceSelected;
        if (isResourceSelected)
        {
            SetSelectedResource(machine.GetComponent<SelectorController>().resourceToSelect);
        }
        else
        {
            transform.GetChild(0).GetChild(0).GetComponent<Image>().sprite = noResourceSelected;
            transform.GetChild(0).GetChild(1).GetComponent<Text>().text = "Select";
        }

        transform.GetChild(1).GetComponent<Text>().text = machine.GetComponent<MachineController>().electricityCost
            .ToString();
    }

    public void SetSelectedResource(Resource resource)
    {
        // First throws if no sprite is named RESOURCES_ plus the resource id.
        transform.GetChild(0).GetChild(0).GetComponent<Image>().sprite =
            game.resourceSprites.Where(s => s.name == "RESOURCES_" + resource.id).First();
        transform.GetChild(0).GetChild(1).GetComponent<Text>().text = resource.name;
        machine.GetComponent<SelectorController>().SelectResourceToSelect(resource);
    }

    /// <summary>
    /// Clears the controller fields directly, then redraws so the slot shows the placeholder and
    /// Select.
    /// </summary>
    public void RemoveResourceSelected()
    {
        machine.GetComponent<SelectorController>().isResourceSelected = false;
        machine.GetComponent<SelectorController>().resourceToSelect = null;

        ShowInformation();
    }


    public void SelectResource()
    {
        uiManager.OpenResourceSelectionUI(machine);
        soundManager.ButtonClick();
    }
}
