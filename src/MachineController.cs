/*
 * Handles the parts that every machine controller here relies on. It loads the machine's cost and
 * action time from MachineValues by machineId, passes resource trigger hits to the
 * machine-specific controller on the same object as a Collided message, and charges electricity to
 * Economy. UpdateValues sends UpdateActionValue so those controllers reread actionTime.
 */
using UnityEngine;

public class MachineController : MonoBehaviour
{
    public float electricityCost;
    public float actionTime;
    public string machineId;
    public Vector2 gameGridPosition;

    private bool hasDirectionArrow;
    private Economy economy;
    private GameObject directionArrow;

    public void Awake() {
        economy = GameObject.Find("Game").GetComponent<Economy>();
    }
    private void Start() {
        hasDirectionArrow = false;
        // Only the first child named DirectionArrow is used, and it starts hidden.
        foreach (Transform child in gameObject.transform) {
            if (child.gameObject.name == "DirectionArrow") {
                directionArrow = child.gameObject;
                hasDirectionArrow = true;
                break;
            }
        }
        if(hasDirectionArrow) {
            directionArrow.SetActive(false);
        }
        UpdateValues();
    }

    public void UpdateValues() {
        // If no entry matches machineId, the index is -1 and the next line throws.
        int index = MachineValues.Instance.machines.FindIndex(m => m.machineID == machineId );
        electricityCost = MachineValues.Instance.machines[index].electricityCost;
        actionTime = MachineValues.Instance.machines[index].actionTime;
        gameObject.SendMessage("UpdateActionValue", actionTime, SendMessageOptions.DontRequireReceiver);
    }

    public void SubtractElectricityCost() {
        // The cost is truncated to an int, so 2.9 charges 2.
        economy.SubtractValue((int)electricityCost, "TO_AVG");
    }

    public void Collision(Collider2D col) {
        gameObject.SendMessage("Collided", col, SendMessageOptions.DontRequireReceiver);
    }

    public void ShowDirectionArrow() {
        if (directionArrow != null) {
            if(hasDirectionArrow) {
                directionArrow.SetActive(true);
            }
        }
    }

    public void HideDirectionArrow() {
        if (directionArrow != null) {
            if (hasDirectionArrow) {
                directionArrow.SetActive(false);
            }
        }
    }

    private void OnTriggerEnter2D(Collider2D col) {
        // Resources already flagged as picked up by an arm are ignored here.
        if (col.tag == "Resource" && !col.GetComponent<ResourceController>().isPickedUp) {
            SendCollisionInformationToSpecificMachineController(col);
        }
    }

    //send messages directly to the machine controller
    private void SendCollisionInformationToSpecificMachineController(Collider2D col) {
        if (col.gameObject.tag == "Resource") {
            ResourceController res = col.gameObject.GetComponent<ResourceController>();
            if ((machineId == "ROBOTIC_ARM") || (machineId == "FILTERED_ROBOTIC_ARM")) {
                // For both arm types, the previous machine is kept before latestCollision is
                // overwritten.
                res.latestCollisionWhenBlocked = res.latestCollision;
            }
            res.latestCollision = gameObject;
            // A resource spawned by this machine is not fed back into it, and move-blocked
            // resources are not forwarded.
            if (!res.isMoveBlock &&res.origin != gameObject){
                Collision(col);
            }
        }
    }
}
