/*
 * Moves one unit at a time of a chosen resource type across the arm. A matching resource that
 * touches the arm is split into a one-unit static copy parented to the arm; the arm turns 180
 * degrees, releases a moving one-unit resource, then turns back. MachineController delivers
 * trigger hits as a Collided message and actionTime through UpdateActionValue. isRotating and
 * rotatingDirection, stepped in FixedUpdate, block new pickups until both legs of the turn finish.
 */
using System.Collections.Generic;
using UnityEngine;

public class FilteredRoboticArmController : MonoBehaviour
{
    public bool isRotating;
    public bool isResourceSelected;
    public float initialRotation;

    public Resource resourceToSelect;
    public GameObject target;
    public GameObject resourcePrebab;
    public GameObject staticResourcePrefab;

    private bool isMoveBlock;
    private bool isColliding;
    private float rotationSpeed;
    private string rotatingDirection;
    private BoxCollider2D clickCollider;
    private CircleCollider2D armCollider;
    private FilteredRoboticArmCollider armColliderScript;
    private new Collider2D collider;

    private void Awake() {
        isRotating = false;
        // Empty object that only holds the target rotation; it has no parent, so OnDestroy removes
        // it along with the arm.
        target = new GameObject();
        // Child 1 must hold a BoxCollider2D and child 2 the CircleCollider2D with its
        // FilteredRoboticArmCollider; that circle's offset is the pickup point.
        clickCollider = gameObject.transform.GetChild(1).GetComponent<BoxCollider2D>();
        armCollider = gameObject.transform.GetChild(2).GetComponent<CircleCollider2D>();
        armColliderScript = armCollider.gameObject.GetComponent<FilteredRoboticArmCollider>();
    }
    private void FixedUpdate() {
        if (isRotating) {
            if (rotatingDirection == "TARGET") {
                // RotateTowards caps each step at rotationSpeed*deltaTime degrees. With actionTime
                // 90 and a 0.02 s physics step the arm turns 1.8 degrees a tick, so the 180-degree
                // leg takes 2 s.
                transform.rotation = Quaternion.RotateTowards(transform.rotation, target.transform.rotation, rotationSpeed*Time.deltaTime);
                // The drop happens only when the target is reached exactly; the direction then
                // flips to BACK.
                if (transform.rotation.eulerAngles == target.transform.rotation.eulerAngles) {
                    RealeseResource();
                    RotateBack();
                }
            }
            else if (rotatingDirection == "BACK") {
                Quaternion backToInitialRotation;
                backToInitialRotation = new Quaternion();
                backToInitialRotation.eulerAngles = new Vector3(0, 0, initialRotation);
                transform.rotation = Quaternion.RotateTowards(transform.rotation, backToInitialRotation, rotationSpeed*Time.deltaTime);
                if (transform.rotation == backToInitialRotation) {
                    RotationEnded();
                }
            }
        }
    }
    private void OnDestroy() {
        Destroy(target);
    }

    public void RotationEnded() {
        isRotating = false;
    }

    public void UpdateActionValue() {
        rotationSpeed = gameObject.GetComponent<MachineController>().actionTime;
    }

    public void SelectResourceToSelect(Resource resource) {
        if (resource != null) {
            resourceToSelect = resource;
            isResourceSelected = true;
        }
        else {
            resourceToSelect = null;
            isResourceSelected = false;
        }
    }

    private void Collided(Collider2D col) {
        var resController = col.gameObject.GetComponent<ResourceController>();

        // isResourceSelected is tested first, so resourceToSelect.id is not read when no filter is
        // set. The resource must also overlap the arm's circle collider, the arm must be idle, and
        // the source must still have units left.
        if (isResourceSelected && resController.resource.id == resourceToSelect.id && armColliderScript.isColliding && !isRotating && !resController.isPickedUp) {
            GameObject res = Instantiate(staticResourcePrefab, col.transform.position, col.transform.rotation);
            ResourceController resource = res.GetComponent<ResourceController>();

            resource.SetResource(resController.resource, 1);
            resController.Remove(1);

            // At exactly 90 or 270 degrees the drop point is 1.92 units along x from the source,
            // otherwise 1.92 along y, so an arm at 89.9 degrees takes the y branch.
            if (gameObject.transform.rotation.eulerAngles.z == 90 ||
                gameObject.transform.rotation.eulerAngles.z == 270) {
                resource.deployPosition.x = col.transform.position.x + 1.92f;
                resource.deployPosition.y = col.transform.position.y;
            }
            else {
                resource.deployPosition.x = col.transform.position.x;
                resource.deployPosition.y = col.transform.position.y + 1.92f;
            }

            res.transform.position = transform.TransformPoint(armCollider.offset);
            res.transform.SetParent(gameObject.transform);
            RotateToTarget();

            // Once the source reaches zero it is flagged as picked up, and MachineController then
            // filters it out of further trigger hits.
            if (resController.resource.quantity == 0) {
                resController.isPickedUp = true;
            }
        }
    }

    private void RotateToTarget() {
        if (!isRotating) {
            // Saved so the BACK leg returns here; a start of 90 gives a target of 270 and a return
            // to 90.
            initialRotation = transform.eulerAngles.z;
            target.transform.rotation = Quaternion.Euler(new Vector3(transform.rotation.eulerAngles.x,
                                                                    transform.rotation.eulerAngles.y,
                                                                    transform.rotation.eulerAngles.z + 180));
            isRotating = true;
            rotatingDirection = "TARGET";
        }
    }

    private void RealeseResource() {
        // Index 3 is the carried copy as long as the arm's own children occupy indexes 0 to 2.
        Transform resource = transform.GetChild(3);
        ResourceController resourceController = resource.gameObject.GetComponent<ResourceController>();

        GameObject res = Instantiate(resourcePrebab, resource.position, resource.rotation);
        ResourceController resourceChange = res.GetComponent<ResourceController>();

        resourceChange.SetResource(resourceController.resource, 1);
        resourceChange.nextMovingToPosition = new Vector3(2, 2, 0);
        resourceController.Remove(1);
        gameObject.GetComponent<MachineController>().SubtractElectricityCost();
    }

    private void RotateBack() {
        rotatingDirection = "BACK";
    }
}
