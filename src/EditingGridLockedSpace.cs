/*
 * Holds the (row, column) of a locked-space overlay, as set by EditingGridCreation.
 */
using UnityEngine;

public class EditingGridLockedSpace : MonoBehaviour
{
    public Vector2 arrayPosition;
}
