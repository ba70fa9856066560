/*
 * Builds the editing grid once at start, with one tile per row and column and rows running
 * downward. Tiles beyond the unlocked width or height are locked and get a locked-space overlay at
 * the same spot. Each tile is stored in editingGrid, parented to this object and given its (row,
 * column) index.
 */
using UnityEngine;

public class EditingGridCreation : MonoBehaviour
{
    public int gridWidth;
    public int gridHeight;
    public int unlockedGridWidth;
    public int unlockedGridHeight;

    public Vector3 startingPoint;

    public GameObject lockedGridElement;
    public GameObject gridElement;
    /// <summary>
    /// The array is 16 by 16, so gridWidth and gridHeight must not exceed 16.
    /// </summary>
    public GameObject[,] editingGrid = new GameObject[16, 16];

    public Game game;

    void Start()
    {
        game = GameObject.Find("Game").GetComponent<Game>();

        CreateGrid();
    }

    public void CreateGrid()
    {
        for (int i = 0; i < gridHeight; i++)
        {
            for(int j = 0; j < gridWidth; j++)
            {
                // Spacing is the sprite size plus the starting-point offset. For example, a tile 1
                // unit wide with startingPoint.x 0.1 puts column 3 at x = 3.3, and the negated Y
                // places row i below row 0.
                Vector3 position = new Vector3((startingPoint.x + gridElement.GetComponent<Renderer>().bounds.size.x) * j, -(startingPoint.y + gridElement.GetComponent<Renderer>().bounds.size.y) * i, 0);

                GameObject initGridElement = Instantiate(gridElement, position, gridElement.transform.rotation);

                // The strict comparison means columns 0 through unlockedGridWidth stay unlocked,
                // so an unlockedGridWidth of 3 leaves four open columns.
                if (j > unlockedGridWidth || i > unlockedGridHeight)
                { 
                    initGridElement.GetComponent<EditingGridElement>().Lock();
                    GameObject lockedElement = Instantiate(lockedGridElement, position, lockedGridElement.transform.rotation);
                    lockedElement.transform.SetParent(GameObject.Find("LockedSpaces").transform);
                    lockedElement.GetComponent<EditingGridLockedSpace>().arrayPosition = new Vector2(i,j);
                }
                else
                {
                    initGridElement.GetComponent<EditingGridElement>().Unlock();
                }

                editingGrid[i, j] = initGridElement;

                initGridElement.transform.SetParent(gameObject.transform);

                initGridElement.GetComponent<EditingGridElement>().arrayPosition = new Vector2(i,j);
            }
        }
    }
}
