/*
 * Runs a cutting machine that processes queued resources one at a time. Collided adds the incoming
 * resource's quantity to the queue, destroys the object and calls CutNextResource, which starts a
 * cut only when the machine is idle. Update advances cutTimer while the assembly line is not
 * paused. When cutTimer reaches cutTime, DeployResource spawns the output and the next queued
 * resource is taken; for example, with cutTime 2 and frames of 0.5 seconds this happens on the
 * fourth frame. cutTime comes from UpdateActionValue.
 */
using UnityEngine;
using System.Linq;

public class CutterController : MonoBehaviour
{
    public float cutTimer;
    public Game game;
    public Resource resourceBeingCut;
    public GameObject resourceGameobject;
    public MachineQueue queue;

    private bool isCutting;
    private float cutTime;
    private UIManager uiManager;
    private Transform moveToPoint;
    private Transform resourceSpawnPoint;

    private void Awake()
    {
        queue = gameObject.GetComponent<MachineQueue>();
        game = GameObject.Find("Game").GetComponent<Game>();
        uiManager = GameObject.Find("UI").GetComponent<UIManager>();
        resourceSpawnPoint = transform.GetChild(0);
        moveToPoint = transform.GetChild(1);
    }
    private void Update()
    {
        if (isCutting && !game.assemblyLinePaused)
        {
            cutTimer += Time.deltaTime;
            if (cutTimer >= cutTime)
            {
                // DeployResource runs before CutNextResource because it reads resourceBeingCut,
                // which the next step replaces or sets to null.
                DeployResource();
                cutTimer = 0;
                isCutting = false;
                CutNextResource();
            }
        }
    }

    public void UpdateActionValue()
    {
        cutTime = gameObject.GetComponent<MachineController>().actionTime;
    }

    public void AddResourcesToQueue(Resource[] resources)
    {
        queue.AddResourcesToQueue(resources);
    }

    public void ClearQueue()
    {
        // Only the queue is emptied; a cut already in progress still finishes and deploys.
        queue.ClearQueue();
    }

    private void CutNextResource()
    {
        if (!isCutting)
        {
            if (queue.QueueSize() > 0)
            {
                isCutting = true;
                resourceBeingCut = queue.NextResourceInQueue();
            }
            else
            {
                resourceBeingCut = null;
            }
        }

        // The UI refreshes even when a cut is already running and nothing changed.
        UpdateUI();
    }

    private void DeployResource()
    {
        // Prefers a resource defined as the cutter's product of the input. With none, the input id
        // passes through unchanged, and First throws if that id is not in ResourceValues either.
        Resource newResource = ResourceValues.Instance.resources.Where(res => res.fromResource == resourceBeingCut.id && res.fromMachine == "CUTTER").FirstOrDefault();

        if(newResource == null)
        {
            newResource = ResourceValues.Instance.resources.Where(res => res.id == resourceBeingCut.id).First();
        }

        GameObject deployableResource = Instantiate(resourceGameobject, resourceSpawnPoint.position, resourceGameobject.transform.rotation);

        deployableResource.GetComponent<SpriteRenderer>().sprite = game.resourceSprites.Where(s => s.name == "RESOURCES_" + newResource.id).First();

        ResourceController script = deployableResource.GetComponent<ResourceController>();
        script.origin = gameObject;
        script.SetResource(newResource);
        script.Move(moveToPoint.position);
        script.nextMovingToPosition = new Vector3(2, 2, 0);
        gameObject.GetComponent<MachineController>().SubtractElectricityCost();
    }

    private void UpdateUI()
    {
        uiManager.UpdateUI(gameObject.GetComponent<MachineController>().machineId);
    }

    private void Collided(Collider2D col)
    {
        ResourceController resourceCollided = col.GetComponent<ResourceController>();
        queue.AddResourcesToQueue(resourceCollided.resource, resourceCollided.resource.quantity);
        Destroy(col.gameObject);
        CutNextResource();
    }
}
