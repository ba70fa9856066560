/*
 * Runs a crafting machine. Incoming resources go into its inventory, and a timed craft starts
 * whenever a blueprint is selected and every requirement is present. Collided stores a resource
 * and calls CheckIfCanCraft, which refreshes the UI and calls Craft when the inputs suffice.
 * Update then advances craftTimer while the assembly line is not paused. When the craft completes,
 * DeployResource consumes the inputs, spawns the result and checks again, so crafts chain while
 * stock lasts. UpdateActionValue sets craftTime; while craftTime is 0, a craft finishes on its
 * first unpaused frame.
 */
using UnityEngine;
using System.Linq;

public class CrafterController : MonoBehaviour
{
    public int eletricityCost;
    public bool isBlueprintSelected;
    public float craftTimer;
    public Game game;
    public Blueprint blueprintBeingCrafted;
    public GameObject resourceGameobject;
    public MachineInventory inventory;

    private bool isCrafting;
    private float craftTime;
    private Blueprint craftingBlueprint;
    private UIManager uiManager;
    private Transform moveToPoint;
    private Transform resourceSpawnPoint;

    private void Awake()
    {
        game = GameObject.Find("Game").GetComponent<Game>();
        inventory = gameObject.GetComponent<MachineInventory>();
        uiManager = GameObject.Find("UI").GetComponent<UIManager>();
        // Child 1 is the point spawned resources move to and child 0 is where they appear, so the
        // prefab's child order matters.
        moveToPoint = transform.GetChild(1);
        resourceSpawnPoint = transform.GetChild(0);
    }
    private void Update()
    {
        if (isCrafting && !game.assemblyLinePaused)
        {
            craftTimer += Time.deltaTime;
            if (craftTimer >= craftTime)
            {
                craftTimer = 0;
                // isCrafting is cleared before DeployResource because DeployResource ends by
                // calling CheckIfCanCraft, which starts the next craft only when isCrafting is
                // false.
                isCrafting = false;
                DeployResource();
            }
        }
    }

    public void UpdateActionValue()
    {
        craftTime = gameObject.GetComponent<MachineController>().actionTime;
    }

    public void SelectBlueprint(Blueprint blueprint)
    {
        if (blueprint != null)
        {
            blueprintBeingCrafted = blueprint;
            isBlueprintSelected = true;
        }
        else
        {
            blueprintBeingCrafted = null;
            isBlueprintSelected = false;
        }
    }

    public void AddResourcesToInventory(Resource[] resources)
    {
        inventory.AddResourcesToInventory(resources);
    }

    public void ClearInventory()
    {
        // A craft in progress is abandoned: nothing is deployed, and no inputs were removed yet,
        // since removal happens only at deploy time.
        inventory.ClearInventory();
        isCrafting = false;
        craftTimer = 0;
    }

    private void CheckIfCanCraft()
    {
        UpdateUI();

        if (blueprintBeingCrafted != null && !isCrafting)
        {
            foreach (Resource resource in blueprintBeingCrafted.Requirements)
            {
                if (resource.id != "NONE" && !inventory.CheckResourceInInventory(resource.id, resource.quantity))
                {
                    return;
                }
            }

            Craft();
        }
    }

    private void Craft()
    {
        isCrafting = true;
        // The blueprint is copied so that changing the selection mid-craft does not alter what
        // DeployResource consumes and produces.
        craftingBlueprint = blueprintBeingCrafted;
    }

    private void UpdateUI()
    {
        uiManager.UpdateUI(gameObject.GetComponent<MachineController>().machineId);
    }

    private void DeployResource()
    {
        foreach (Resource resource in craftingBlueprint.Requirements)
        {
            if(resource.id != "NONE")
            {
                inventory.RemoveResourceFromInventory(resource.id, resource.quantity);
            }
        }
        Resource craftedResource = craftingBlueprint.Result;

        GameObject deployableResource = Instantiate(resourceGameobject, resourceSpawnPoint.position, resourceGameobject.transform.rotation);

        // First throws if no sprite is named "RESOURCES_" followed by the result's id.
        deployableResource.GetComponent<SpriteRenderer>().sprite = game.resourceSprites.Where(s => s.name == "RESOURCES_" + craftedResource.id).First();

        ResourceController script = deployableResource.GetComponent<ResourceController>();
        script.origin = gameObject;
        script.SetResource(craftedResource);
        script.Move(moveToPoint.position);
        script.nextMovingToPosition = new Vector3(2, 2, 0);
        gameObject.GetComponent<MachineController>().SubtractElectricityCost();
        CheckIfCanCraft();
    }

    private void Collided(Collider2D col)
    {
        inventory.AddResourceToInventory(col.gameObject.GetComponent<ResourceController>().resource);
        Destroy(col.gameObject);
        CheckIfCanCraft();
    }
}
