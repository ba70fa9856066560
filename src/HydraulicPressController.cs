/*
 * Presses incoming resources into their press product, one unit at a time. Collided splits each
 * resource into one-unit queue entries and destroys the original. PressNextResource begins the
 * next entry only when idle, and Update times the press, deploys the output and starts the next
 * entry. pressTime mirrors MachineController's actionTime, and timing halts while the assembly
 * line is paused.
 */
using UnityEngine;

using System.Linq;

public class HydraulicPressController : MonoBehaviour
{
    public float pressTimer;
    public Game game;
    public Resource resourceBeingPressed;
    public GameObject resourceGameobject;
    public MachineQueue queue;

    private bool isPressing;
    private float pressTime;
    private UIManager uiManager;
    private Transform moveToPoint;
    private Transform resourceSpawnPoint;

    private void Awake() {
        queue          = gameObject.GetComponent<MachineQueue>();
        game           = GameObject.Find("Game").GetComponent<Game>();
        uiManager      = GameObject.Find("UI").GetComponent<UIManager>();
        resourceSpawnPoint = transform.GetChild(0);
        moveToPoint        = transform.GetChild(1);
    }

    private void Update() {
        if (isPressing && !game.assemblyLinePaused) {
            pressTimer += Time.deltaTime;

            // Time beyond pressTime is discarded by the reset, so with pressTime 1.5 and 1 s
            // frames an item finishes every second frame, at 2 s.
            if (pressTimer >= pressTime) {
                DeployResource();
                pressTimer = 0;
                isPressing = false;
                PressNextResource();
            }
        }
    }

    public void UpdateActionValue() {
        pressTime = gameObject.GetComponent<MachineController>().actionTime;
    }

    public void AddResourcesToQueue(Resource[] resources) {
        queue.AddResourcesToQueue(resources);
    }

    public void ClearQueue() {
        queue.ClearQueue();
    }

    private void PressNextResource() {
        if (!isPressing) {
            if (queue.QueueSize() > 0) {
                isPressing = true;
                resourceBeingPressed = queue.NextResourceInQueue();
            }
            else {
                resourceBeingPressed = null;
            }
        }
        UpdateUI();
    }

    private void DeployResource() {
        // Looks up the recipe for this id and HYDRAULIC_PRESS; if there is none, the output is the
        // same resource as the input.
        Resource newResource = ResourceValues.Instance.resources.Where(res => res.fromResource == resourceBeingPressed.id &&
                                                                                res.fromMachine == "HYDRAULIC_PRESS").FirstOrDefault();
        if (newResource == null) {
            newResource =  ResourceValues.Instance.resources.Where(res => res.id == resourceBeingPressed.id).First();
        }

        GameObject res =  Instantiate(resourceGameobject, resourceSpawnPoint.position, resourceGameobject.transform.rotation);

        // First throws if no sprite is named RESOURCES_ followed by the output id.
        res.GetComponent<SpriteRenderer>().sprite = game.resourceSprites.Where(s => s.name == "RESOURCES_" + newResource.id).First();

        ResourceController r = res.GetComponent<ResourceController>();
        // With the press as origin, MachineController will not forward the output's trigger hits
        // back to this press.
        r.origin = gameObject;
        r.SetResource(newResource);
        r.Move(moveToPoint.position);
        r.nextMovingToPosition = new Vector3(2, 2, 0);
        gameObject.GetComponent<MachineController>().SubtractElectricityCost();
    }

    private void UpdateUI() {
        uiManager.UpdateUI(gameObject.GetComponent<MachineController>().machineId);
    }

    private void Collided(Collider2D col) {
        ResourceController resource = col.GetComponent<ResourceController>();

        // Each unit becomes its own entry, and MachineQueue drops anything past its limit.
        queue.AddResourcesToQueue(resource.resource, resource.resource.quantity);

        Destroy(col.gameObject);
        PressNextResource();
    }
}
