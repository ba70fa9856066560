/*
 * Handles one editing-grid tile: whether it is unlocked and selected, and a selection highlight
 * coloured by mode. In build, destroy and unlock modes, a tap toggles selection, which adds or
 * removes the tile's position in the controller's list and asks Economy to recompute from it. In
 * rotate mode, a tap rotates the machine on the tile. In move mode, a tap follows the two-step
 * phase from Move: first pick an occupied tile, then an empty unlocked one.
 */
using System.Collections.Generic;
using UnityEngine;

public class EditingGridElement : MonoBehaviour
{
    /// <summary>
    /// Holds (row, column) as set by EditingGridCreation. gameGrid is indexed with y first and x
    /// second, and Rotate and Move receive that same swapped pair.
    /// </summary>
    public Vector2 arrayPosition;

    public bool isUnlocked;
    public bool isSelected;

    public Color buildSelectColor;
    public Color destroySelectColor;

    private string mode;

    private Economy economy;
    private GameObject grid;
    private GameObject selectedSprite;
    private Build build;
    private Game game;
    private Move move;

    private GameObject[,] gameGrid;
    private GameObject[,] editingGrid;

    private SoundManager soundManager;

    private void Awake()
    {
        // Child 0 must be the selection sprite; it starts hidden and shows only while the tile is
        // selected.
        selectedSprite = gameObject.transform.GetChild(0).gameObject;
        selectedSprite.SetActive(false);

        economy = GameObject.Find("Game").GetComponent<Economy>();
        build = economy.gameObject.GetComponent<Build>();
        game = economy.gameObject.GetComponent<Game>();
        move = game.GetComponent<Move>();
        soundManager = economy.gameObject.GetComponent<SoundManager>();
    }

    private void Start()
    {
        // Tiles are parented to the EditingGridCreation object, so that object must also carry an
        // EditingGridController.
        grid = transform.parent.GetComponent<EditingGridController>().grid;
    }

    void OnEnable()
    {
        // The mode is cached here, so a later mode change only takes effect after the tile is
        // disabled and enabled again.
        mode = game.gameObject.GetComponent<Game>().mode;

        if(mode == "BUILDMODE" || mode == "UNLOCKMODE")
        {
            gameObject.transform.GetChild(0).GetComponent<SpriteRenderer>().color = buildSelectColor;
        }
        else if (mode == "DESTROYMODE")
        {
            gameObject.transform.GetChild(0).GetComponent<SpriteRenderer>().color = destroySelectColor;
        }
        else if (mode == "MOVEMODE")
        { 
            gameObject.transform.GetChild(0).GetComponent<SpriteRenderer>().color = buildSelectColor;
        }
    }

    public void TouchOnElement()
    {
        gameGrid = game.gameObject.GetComponent<Game>().gameGrid;
        editingGrid = GameObject.Find("EditingGrid").GetComponent<EditingGridCreation>().editingGrid;

        if (mode == "BUILDMODE" || mode == "DESTROYMODE" || mode == "UNLOCKMODE")
        {
            if (!isSelected)
            {
                Select();
            }
            else
            {
                Unselect();
            }
        }
        else if (mode == "ROTATEMODE")
        {
            if (gameGrid[(int)arrayPosition.y, (int)arrayPosition.x] != null)
            {
                game.gameObject.GetComponent<Rotate>().RotateMachine(new Vector2(arrayPosition.y, arrayPosition.x));
                soundManager.EditingGridClick();
            }
        }
        else if (mode == "MOVEMODE")
        {
            if (!isSelected)
            {
                // Click runs only for unselected tiles, and the phase string it returns decides
                // what this tap means.
                string movePhase = move.Click();

                if (movePhase == "WAITING_FOR_MACHINE")
                {
                    if (gameGrid[(int)arrayPosition.y, (int)arrayPosition.x] != null)
                    {
                        move.SelectMachineToMove(transform.position, new Vector2(arrayPosition.y, arrayPosition.x));
                        Select();
                    }
                }
                else if (movePhase == "WAITING_FOR_POSITION")
                {
                    // A machine can only be dropped on an empty, unlocked tile; other taps in this
                    // phase do nothing.
                    if (gameGrid[(int)arrayPosition.y, (int)arrayPosition.x] == null && isUnlocked)
                    {
                        move.MoveMachineTo(transform.position, new Vector2(arrayPosition.y, arrayPosition.x));
                    }
                }
            }
            else
            {
                move.ResetMovePhase();
                Unselect();
            }
        }
    }

    public void Select()
    {
        // These caps apply only in build mode: the built count plus the tiles already selected
        // must stay below the stored maximum. For example, with MAX_STARTERS 3, two starters built
        // and one tile selected, 2 + 1 >= 3 refuses another.
        if (game.starterCount + grid.GetComponent<EditingGridController>().selectedPositions.Count >= PlayerPrefs.GetInt("MAX_STARTERS") && build.machineID == "STARTER" && mode == "BUILDMODE")
        {
            return;
        }

        if (game.transporterInputCount + grid.GetComponent<EditingGridController>().selectedPositions.Count >= PlayerPrefs.GetInt("MAX_TRANSPORTER_INPUT") && build.machineID == "TRANSPORTER_INPUT" && mode == "BUILDMODE")
        {
            return;
        }

        if (game.transporterOutputCount + grid.GetComponent<EditingGridController>().selectedPositions.Count >= PlayerPrefs.GetInt("MAX_TRANSPORTER_OUTPUT") && build.machineID == "TRANSPORTER_OUTPUT" && mode == "BUILDMODE")
        {
            return;
        }

        // Build needs an empty unlocked tile, destroy an occupied unlocked one, and unlock a
        // locked one. Move mode always accepts, because TouchOnElement has already checked the
        // tile.
        if((mode == "BUILDMODE" && (gameGrid[(int)arrayPosition.y, (int)arrayPosition.x] == null) && isUnlocked) || (mode == "DESTROYMODE" && (gameGrid[(int)arrayPosition.y, (int)arrayPosition.x] != null) && isUnlocked) || (mode == "UNLOCKMODE" && !isUnlocked) || (mode == "MOVEMODE"))
        {
            isSelected = true;
            selectedSprite.SetActive(true);
            grid.GetComponent<EditingGridController>().selectedPositions.Add(arrayPosition);

            switch (mode)
            {
                case "UNLOCKMODE":
                    economy.UpdateUnlockCost(grid.GetComponent<EditingGridController>().selectedPositions.Count);
                    break;

                case "BUILDMODE":
                    economy.UpdateBuildCost(grid.GetComponent<EditingGridController>().selectedPositions.Count);
                    break;

                case "DESTROYMODE":

                    // The destroy refund depends on which machines are picked, so the positions
                    // are passed rather than a count.
                    economy.UpdateDestroyMoneyGained(grid.GetComponent<EditingGridController>().selectedPositions.ToArray());
                    break;
            }

            soundManager.EditingGridClick();
        }
    }

    public void Unselect()
    {
        isSelected = false;
        if (selectedSprite.activeSelf)
        {
            selectedSprite.SetActive(false);
        }

        // This runs even when the tile was not selected: List.Remove takes out the first equal
        // entry or does nothing, and the cost and click sound still update.
        grid.GetComponent<EditingGridController>().selectedPositions.Remove(arrayPosition);

        switch (mode)
        {
            case "UNLOCKMODE":
                economy.UpdateUnlockCost(grid.GetComponent<EditingGridController>().selectedPositions.Count);
                break;

            case "BUILDMODE":
                economy.UpdateBuildCost(grid.GetComponent<EditingGridController>().selectedPositions.Count);
                break;

            case "DESTROYMODE":

                economy.UpdateDestroyMoneyGained(grid.GetComponent<EditingGridController>().selectedPositions.ToArray());
                break;
        }

        soundManager.EditingGridClick();
    }

    public void Lock()
    {
        isUnlocked = false;
    }

    public void Unlock()
    {
        isUnlocked = true;
    }

    /// <summary>
    /// Clamps negatives to 0 and truncates the rest toward zero, so -0.5 gives 0 and 3.7 gives 3.
    /// </summary>
    private int ArrayIndex(float index)
    {
        //Index doesnt go below 0
        if (index < 0)
        {
            index = 0;
        }

        return (int)index;
    }
}
