/*
 * Roller that turns itself 180 degrees every duration seconds, where a duration of 0 disables
 * turning. On Collided it bills electricity and sends the resource to its first child's position.
 */
using UnityEngine;

public class TimedRollerController : MonoBehaviour
{
    public float duration;
    public float timer;

    private GameObject stopMovingPoint;

    void Awake()
    {
        // First child in the machine always has coordinates that we want to stop movement
        stopMovingPoint = this.transform.GetChild(0).gameObject;
    }

    void FixedUpdate()
    {
        if (duration != 0)
        {
            timer += Time.deltaTime;
        }

        if (timer >= duration && duration != 0)
        {
            // Rotating the whole object also moves child 0, so the stop point follows the turn.
            this.gameObject.transform.Rotate(0, 0, 180);
            timer = 0f;
        }
    }

    void Collided(Collider2D col)
    {
        this.gameObject.GetComponent<MachineController>().SubtractElectricityCost();
        col.gameObject.GetComponent<ResourceController>().Move(stopMovingPoint.transform.position);
    }
}
