/*
 * Turns incoming resources into their furnace product, one unit at a time. Collided breaks a
 * resource into one-unit queue entries and destroys the original. BurnNextResource starts the next
 * entry only when idle, and Update counts the melt time, deploys the product and immediately pulls
 * the next entry. meltTime comes from MachineController's actionTime, and the timer stands still
 * while the game's assembly line is paused.
 */
using UnityEngine;

using System.Linq;

public class FurnaceController : MonoBehaviour
{
    public bool isPaused;
    public float meltTimer;
    public Game game;
    public Resource resourceBeingMelted;
    public GameObject resourceGameobject;
    public MachineQueue queue;

    private bool isBurning;
    private float meltTime;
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
        if (isBurning && !game.assemblyLinePaused) {
            meltTimer += Time.deltaTime;

            // The timer is reset to zero rather than reduced, so any overshoot is dropped; with
            // meltTime 2 and 0.5 s frames, output comes every fourth frame.
            if (meltTimer >= meltTime) {
                DeployResource();
                meltTimer = 0;
                isBurning = false;
                BurnNextResource();
            }
        }
    }

    public void UpdateActionValue() {
        meltTime = gameObject.GetComponent<MachineController>().actionTime;
    }

    public void AddResourcesToQueue(Resource[] resources) {
        queue.AddResourcesToQueue(resources);
    }

    public void ClearQueue() {
        queue.ClearQueue();
    }

    private void BurnNextResource() {
        if (!isBurning) {
            if (queue.QueueSize() > 0) {
                isBurning = true;
                resourceBeingMelted = queue.NextResourceInQueue();
            }
            else {
                resourceBeingMelted = null;
            }
        }
        // The UI is refreshed even when nothing new starts, so an emptied queue shows no resource.
        UpdateUI();
    }

    private void DeployResource() {
        // The product is the entry whose fromResource is the melted id and whose machine is
        // FURNACE; without one, the same resource passes through unchanged.
        Resource newResource = ResourceValues.Instance.resources.Where(res => res.fromResource == resourceBeingMelted.id &&
                                                                                res.fromMachine == "FURNACE").FirstOrDefault();
        if (newResource == null) {
            newResource =  ResourceValues.Instance.resources.Where(res => res.id == resourceBeingMelted.id).First();
        }

        GameObject res =  Instantiate(resourceGameobject, resourceSpawnPoint.position, resourceGameobject.transform.rotation);

        res.GetComponent<SpriteRenderer>().sprite = game.resourceSprites.Where(s => s.name == "RESOURCES_" + newResource.id).First();

        ResourceController r = res.GetComponent<ResourceController>();
        // Marking the furnace as origin stops MachineController from feeding the product back into
        // this furnace.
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
        queue.AddResourcesToQueue(resource.resource, resource.resource.quantity);
        Destroy(col.gameObject);
        BurnNextResource();
    }
}
