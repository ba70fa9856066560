/*
 * Machine that queues arriving stacks and processes them one at a time. Collided adds a stack's
 * quantity to the MachineQueue and destroys it, and DrawNextResource starts the next entry when
 * the machine is idle. After drawTime unpaused seconds, Update deploys the output and starts the
 * next entry. The output is the resource whose fromResource matches the input id and whose
 * fromMachine is WIRE_DRAWER, or the input's own entry when no such resource exists.
 */
using System.Linq;
using Newtonsoft.Json;
using UnityEngine;

public class WireDrawerController : MonoBehaviour
{
    public float drawTimer;
    public Game game;
    public Resource resourceBeingDrawn;
    public GameObject resourceGameobject;
    public MachineQueue queue;

    private bool isDrawing;
    private float drawTime;
    private UIManager uiManager;
    private Transform moveToPoint;
    private Transform resourceSpawnPoint;

    void Awake()
    {
        queue = this.gameObject.GetComponent<MachineQueue>();

        game = GameObject.Find("Game").GetComponent<Game>();
        uiManager = GameObject.Find("UI").GetComponent<UIManager>();

        resourceSpawnPoint = this.transform.GetChild(0);
        moveToPoint = this.transform.GetChild(1);
    }

    // Update is called once per frame
    void Update()
    {
        if (isDrawing && !game.assemblyLinePaused)
        {
            drawTimer += Time.deltaTime;

            if (drawTimer >= drawTime)
            {
                DeployResource();
                drawTimer = 0f;
                isDrawing = false;
                DrawNextResource();
            }
        }
    }

    public void UpdateActionValue()
    {
        // drawTime is 0 until this runs, so before that a drawn entry is deployed on the next
        // unpaused frame.
        drawTime = this.gameObject.GetComponent<MachineController>().actionTime;
    }

    public void AddResourcesToQueue(Resource[] resources)
    {
        queue.AddResourcesToQueue(resources);
    }

    public void ClearQueue()
    {
        queue.ClearQueue();
    }

    private void DrawNextResource()
    {
        // Only an idle drawer takes a new entry, so arrivals during drawing wait in the queue; the
        // UI is refreshed either way.
        if (!isDrawing)
        {
            if (queue.QueueSize() > 0)
            {
                isDrawing = true;
                resourceBeingDrawn = queue.NextResourceInQueue();
            }
            else
            {
                resourceBeingDrawn = null;
            }
        }

        UpdateUI();
    }

    void DeployResource()
    {
        var newResource = ResourceValues.Instance.resources.Where(res => res.fromResource == resourceBeingDrawn.id && res.fromMachine == "WIRE_DRAWER").FirstOrDefault();

        if (newResource == null)
        {
            // First() throws if the input id is missing from ResourceValues as well.
            newResource = ResourceValues.Instance.resources.Where(res => res.id == resourceBeingDrawn.id).First();
        }

        GameObject g = Instantiate(resourceGameobject, resourceSpawnPoint.position, resourceGameobject.transform.rotation);

        g.GetComponent<SpriteRenderer>().sprite = game.resourceSprites.Where(s => s.name == "RESOURCES_" + newResource.id).First();

        var resourceController = g.GetComponent<ResourceController>();
        // The resource stack clears origin once it reaches its first target.
        resourceController.origin = this.gameObject;
        // The single-argument SetResource takes the catalogue entry's quantity and base sprite,
        // not the input's quantity.
        resourceController.SetResource(newResource);
        resourceController.Move(moveToPoint.position);
        resourceController.nextMovingToPosition = new Vector3(2f, 2f, 0f);

        // Update electricity
        this.gameObject.GetComponent<MachineController>().SubtractElectricityCost();
    }

    void UpdateUI()
    {
        uiManager.UpdateUI(this.gameObject.GetComponent<MachineController>().machineId);
    }

    void Collided(Collider2D col)
    {
        var resourceController = col.GetComponent<ResourceController>();
        // The whole stack's quantity is handed over before the stack is destroyed.
        queue.AddResourcesToQueue(resourceController.resource, resourceController.resource.quantity);
        Destroy(col.gameObject);
        DrawNextResource();
    }
}
