/*
 * Saved state of one resource on the grid: where it is, the point it is moving to, the point it
 * moves to after that, and the resource itself.
 */

public class ResourceGameObjectValues
{
    private float positionX, positionY;
    private float moveToPointX, moveToPointY;
    private float nextMoveToPointX, nextMoveToPointY;
    private Resource resource;

    #region Get/Set
    public float PositionX { get => positionX; set => positionX = value; }
    public float PositionY { get => positionY; set => positionY = value; }
    public float MoveToPointX { get => moveToPointX; set => moveToPointX = value; }
    public float MoveToPointY { get => moveToPointY; set => moveToPointY = value; }
    public float NextMoveToPointX { get => nextMoveToPointX; set => nextMoveToPointX = value; }
    public float NextMoveToPointY { get => nextMoveToPointY; set => nextMoveToPointY = value; }
    public Resource Resource { get => resource; set => resource = value; }
    #endregion
}
