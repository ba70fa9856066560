/*
 * Unlocks a set of editing grid cells. For each position, the element is unlocked, counted in
 * unlockCount, and its marker under "LockedSpaces" is destroyed. The economy is charged once after
 * the loop, whatever the number of positions, and unlock mode then ends.
 */
using UnityEngine;

public class Unlock : MonoBehaviour
{
    public int unlockCount;
    public Economy economy;
    private UIManager uiManager;

    private void Awake()
    {
        economy = GameObject.Find("Game").GetComponent<Economy>();
        uiManager = GameObject.Find("UI").GetComponent<UIManager>();
    }

    public void UnlockSpaces(Vector2[] selectedPos)
    {
        // The positions index this array as [x, y] and are compared with the markers'
        // arrayPosition directly.
        GameObject[,] editingGrid = economy.gameObject.GetComponent<Game>().editingGrid.GetComponent<EditingGridCreation>().editingGrid;
        
        foreach(Vector2 position in selectedPos)
        {
            editingGrid[(int) position.x, (int) position.y].GetComponent<EditingGridElement>().Unlock();
            unlockCount++;

            foreach(Transform child in GameObject.Find("LockedSpaces").transform)
            {
                if(child.gameObject.GetComponent<EditingGridLockedSpace>().arrayPosition == position)
                {
                    Destroy(child.gameObject);
                }
            }
        }

        economy.SubtractActionModeValue();
        UnlockModeOff();
    }

    public void UnlockModeOff()
    {
        gameObject.GetComponent<Game>().UnlockModeOff();
    }

}
