/*
 * Counts Resource-tagged colliders inside this trigger; isColliding stays true until the last one
 * has left.
 */
using UnityEngine;

public class FilteredRoboticArmCollider : MonoBehaviour
{
    public bool isColliding;

    private int collidingCount;

    private void OnTriggerEnter2D(Collider2D col)
    {
        if (col.tag == "Resource")
        {
            isColliding = ++collidingCount > 0;
        }
    }

    private void OnTriggerExit2D(Collider2D col)
    {
        if (col.tag == "Resource")
        {
            isColliding = --collidingCount > 0;
        }
    }
}
