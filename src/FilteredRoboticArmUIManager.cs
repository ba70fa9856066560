/*
 * A panel for a filtered robotic arm shows which resource the arm filters for, along with its
 * electricity cost. Open caches the arm's FilteredRoboticArmController and calls ShowInformation.
 * SetSelectedResource redraws the choice and also passes it to the controller, while
 * RemoveResourceSelected clears the controller's selection before redrawing. SelectResource opens
 * the resource picker for this machine.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class FilteredRoboticArmUIManager : MonoBehaviour
{
    public Sprite noResourceSelected;

    private Game game;
    private UIManager uiManager;

    private GameObject machine;
    private SoundManager soundManager;
    private FilteredRoboticArmController filteredRoboticArmController;

    /// <summary>
    /// Awake runs before Start whatever their order in the class, so game and uiManager are set
    /// first.
    /// </summary>
    private void Start()
    {
        soundManager = GameObject.Find("Game").GetComponent<SoundManager>();
    }

    private void Awake()
    {
        game = GameObject.Find("Game").GetComponent<Game>();
        uiManager = GameObject.Find("UI").GetComponent<UIManager>();
    }

    public void Open(GameObject machine)
    {
        this.machine = machine;
        filteredRoboticArmController = machine.GetComponent<FilteredRoboticArmController>();
        ShowInformation();
    }

    public void ShowInformation()
    {
        bool isSelected = filteredRoboticArmController.isResourceSelected;

        if (isSelected)
        {
            // The stored resource goes back through SetSelectedResource, which calls
            // SelectResourceToSelect on the controller again.
            SetSelectedResource(filteredRoboticArmController.resourceToSelect);
        }
        else
        {
            transform.GetChild(0).GetChild(0).GetComponent<Image>().sprite = noResourceSelected;
            transform.GetChild(0).GetChild(1).GetComponent<Text>().text = "Select";
        }

        transform.GetChild(1).GetComponent<Text>().text = machine.GetComponent<MachineController>().electricityCost.ToString();
    }

    public void SetSelectedResource(Resource resource)
    {
        transform.GetChild(0).GetChild(0).GetComponent<Image>().sprite = game.resourceSprites.Where(s => s.name == "RESOURCES_" + resource.id).First();
        transform.GetChild(0).GetChild(1).GetComponent<Text>().text = resource.name;
        filteredRoboticArmController.SelectResourceToSelect(resource);
    }

    public void RemoveResourceSelected()
    {
        filteredRoboticArmController.isResourceSelected = false;
        // Both fields are cleared before ShowInformation so that it takes the placeholder branch.
        filteredRoboticArmController.resourceToSelect = null;
        ShowInformation();
    }

    public void SelectResource()
    {
        uiManager.OpenResourceSelectionUI(machine);
        soundManager.ButtonClick();
    }
}
