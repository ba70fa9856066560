/*
 * Drives the blueprint picker for a crafter machine. LoadItems rebuilds the list, placing the
 * empty blueprint from BlueprintValues first and then one item per unlocked blueprint.
 * SelectBlueprint is called by an item and forwards the choice to the CrafterMachineUIManager on
 * "CrafterMachineUI", which sets it or, for the empty blueprint, clears it; the picker then hides
 * itself.
 */
using UnityEngine;
using UnityEngine.UI;

public class BlueprintSelectionListUIManager : MonoBehaviour
{
    public Game game;
    public GameObject item;
    public GameObject list;

    public GameObject machine;
    private GameObject machineUI;
    // Start is called before the first frame update
    void Start()
    {
        transform.GetChild(0).GetComponent<ScrollRect>().normalizedPosition = new Vector2(0, 1);
    }

    public void LoadItems(GameObject machine)
    {
        game = GameObject.Find("Game").GetComponent<Game>();
        this.machine = machine;

        // To empty list

        for (int i = 0; i < list.transform.childCount; i++)
        {
            // Destroy is deferred to the end of the frame, so childCount does not shrink during
            // this loop and every old child is reached.
            Destroy(list.transform.GetChild(i).gameObject);
        }

        //Empty variable

        GameObject newItem = Instantiate(item, item.transform.position, item.transform.rotation);
        // The empty entry goes first so the player can clear the machine's current blueprint.
        newItem.GetComponent<BlueprintSelectionListItem>().SetBlueprint(BlueprintValues.Instance.EmptyBlueprint());
        newItem.transform.SetParent(list.transform, false);
        newItem.transform.localScale = new Vector3(1f, 1f, 1f);

        // Blueprints variables

        foreach (Blueprint blueprint in BlueprintValues.Instance.blueprints)
        {
            if (blueprint.IsUnlocked)
            {
                newItem = Instantiate(item, item.transform.position, item.transform.rotation);
                newItem.GetComponent<BlueprintSelectionListItem>().SetBlueprint(blueprint);
                newItem.transform.SetParent(list.transform, false);
                newItem.transform.localScale = new Vector3(1f, 1f, 1f);
            }
        }
    }

    public void SelectBlueprint(Blueprint blueprint)
    {
        machineUI = GameObject.Find("CrafterMachineUI");

        // The empty blueprint is recognised by its result id "NONE".
        if (blueprint.Result.id != "NONE")
            machineUI.GetComponent<CrafterMachineUIManager>().SetSelectedBlueprint(blueprint);
        else
            machineUI.GetComponent<CrafterMachineUIManager>().RemoveSelectedBlueprint();

        gameObject.SetActive(false);
    }
}
