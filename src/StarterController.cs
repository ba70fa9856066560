/*
 * Source machine that, while a resource is selected and the assembly line is not paused, spawns a
 * stack of spawnQuantity pieces every spawnTime seconds at child 0 and sends it to child 1. Each
 * spawn charges the resource's cost to the Economy and one electricity cost to the
 * MachineController.
 */
using System.Linq;
using UnityEngine;

public class StarterController : MonoBehaviour
{
    public int spawnQuantity;
    public bool isResourceSelected;
    public float spawnTimer;
    public Game game;
    public Resource resourceSelected;
    public GameObject resourceGameobject;

    private float spawnTime;
    private Economy economy;
    private Transform moveToPoint;
    private Transform resourceSpawnPoint;

    // Start is called before the first frame update
    void Start()
    {
        game = GameObject.Find("Game").GetComponent<Game>();
        economy = GameObject.Find("Game").GetComponent<Economy>();

        resourceSpawnPoint = this.transform.GetChild(0);
        moveToPoint = this.transform.GetChild(1);
    }

    // Update is called once per frame
    void Update()
    {
        if (isResourceSelected && !game.assemblyLinePaused)
        {
            spawnTimer += Time.deltaTime;

            if (spawnTimer >= spawnTime)
            {
                SpawnResource();
            }
        } 
    }

    public void UpdateActionValue()
    {
        // spawnTime stays 0 until this runs, so before that a spawn fires on every unpaused frame.
        spawnTime = this.gameObject.GetComponent<MachineController>().actionTime;
    }

    void SpawnResource()
    {
        economy.SubtractValue(resourceSelected.cost, "TO_AVG");

        GameObject g = Instantiate(resourceGameobject, resourceSpawnPoint.position, resourceGameobject.transform.rotation);

        g.GetComponent<SpriteRenderer>().sprite = game.resourceSprites.Where(s => s.name == "RESOURCES_" + resourceSelected.id).First();

        var resourceController = g.GetComponent<ResourceController>();
        // SetResource builds a new Resource, so changes to the spawned stack leave
        // resourceSelected untouched.
        resourceController.SetResource(resourceSelected, spawnQuantity);
        resourceController.Move(moveToPoint.position);
        resourceController.nextMovingToPosition = new Vector3(2f, 2f, 0f);

        spawnTimer = 0f;

        // Update electricity
        this.gameObject.GetComponent<MachineController>().SubtractElectricityCost();
    }

    public void SetSelectedResource(Resource res)
    {
        // A null argument only deselects; the previous resourceSelected stays stored.
        if (res != null)
        {
            resourceSelected = res;
            isResourceSelected = true;
        }
        else
        {
            isResourceSelected = false;
        }
    }
}
