/*
 * Charges electricity for each resource it receives and sends that resource toward its first
 * child's position.
 */
using UnityEngine;

public class RollerController : MonoBehaviour
{
    private GameObject stopMovingPoint;

    private void Awake() {
        stopMovingPoint  = transform.GetChild(0).gameObject;
    }
    private void Collided(Collider2D col) {
        gameObject.GetComponent<MachineController>().SubtractElectricityCost();
        col.gameObject.GetComponent<ResourceController>().Move(stopMovingPoint.transform.position);
    }
}
