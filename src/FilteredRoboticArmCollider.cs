using UnityEngine;

public class FilteredRoboticArmCollider : MonoBehaviour
{
    public bool isColliding;

    private void OnTriggerEnter2D(Collider2D col)
    {
        if (col.tag == "Resource")
        {
            isColliding = true;
        }
    }

    private void OnTriggerExit2D(Collider2D col)
    {
        if (col.tag == "Resource")
        {
            isColliding = false;
        }
    }
}
