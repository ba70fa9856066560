/*
 * Saved grid position of one editing grid space that the player unlocked.
 */

public class UnlockedSpacePosition
{
    private int positionX, positionY;

    /// <summary>
    /// Also used by Newtonsoft.Json when loading; it matches these parameters to saved property
    /// names.
    /// </summary>
    public UnlockedSpacePosition(int positionX, int positionY)
    {
        this.positionX = positionX;
        this.positionY = positionY;
    }

    #region Get/Set
    public int PositionX { get => positionX; set => positionX = value; }
    public int PositionY { get => positionY; set => positionY = value; }
    #endregion
}
