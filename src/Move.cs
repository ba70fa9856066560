/*
 * Implements move mode as a two-click exchange whose state is the movePhase string. MoveModeOn
 * captures the current machines, and SelectMachineToMove records the clicked machine's world and
 * grid positions and waits for a target. MoveMachineTo then relocates that machine, updates Game's
 * grid and returns to waiting for a machine. Click only reports the current phase.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class Move : MonoBehaviour
{
    private string movePhase;
    private Game game;

    private Vector3 machineToMovePosition;
    private Vector3 moveMachineToPosition;
    private Vector2 machineToMoveGameGridPosition;
    private Vector2 moveMachineToGameGridPosition;
    private List<Vector2> oldMachinePositions;
    private List<Vector2> oldMachineGameGridPositions;
    private GameObject[] machines;
    private GameObject[] editingGridElements;

    private void Start()
    {
        movePhase = "WAITING_FOR_MACHINE";
        game = GameObject.Find("Game").GetComponent<Game>();
        oldMachinePositions = new List<Vector2>();
        oldMachineGameGridPositions = new List<Vector2>();
    }

    public void MoveModeOn()
    {
        // The machines array is filled only here, so MoveModeOn must run before MoveMachineTo.
        machines = GameObject.FindGameObjectsWithTag("Machine");
        for(int i = 0; i < machines.Length; i++)
        {
            oldMachinePositions.Add(machines[i].transform.position);
            oldMachineGameGridPositions.Add(machines[i].GetComponent<MachineController>().gameGridPosition);
        }
        movePhase = "WAITING_FOR_MACHINE";
    }

    public void MoveModeOff()
    {
        gameObject.GetComponent<Game>().MoveModeOff();
    }

    public string Click()
    {
        switch (movePhase)
        {
            case "WAITING_FOR_MACHINE":
                return movePhase;
            case "WAITING_FOR_POSITION":
                return movePhase;
        }
        return null;
    }

    public void SelectMachineToMove(Vector3 position, Vector2 gameGridPosition)
    {
        machineToMovePosition = position;
        machineToMoveGameGridPosition = gameGridPosition;
        movePhase = "WAITING_FOR_POSITION";
    }

    public void MoveMachineTo(Vector3 position, Vector2 gameGridPosition)
    {
        moveMachineToPosition = position;
        moveMachineToGameGridPosition = gameGridPosition;

        // The machine is found by the world position recorded at selection time; First throws if
        // none of the captured machines sits there.
        GameObject machine = machines.Where(m => m.transform.position == machineToMovePosition).First();

        machine.transform.position = moveMachineToPosition;
        machine.GetComponent<MachineController>().gameGridPosition = new Vector2((int) moveMachineToGameGridPosition.x, (int) moveMachineToGameGridPosition.y);

        // The old cell is cleared before the new one is set, so moving a machine onto its own cell
        // leaves it in the grid.
        game.gameGrid[(int) machineToMoveGameGridPosition.x, (int)machineToMoveGameGridPosition.y] = null;
        game.gameGrid[(int)moveMachineToGameGridPosition.x, (int)moveMachineToGameGridPosition.y] = machine;

        editingGridElements = GameObject.FindGameObjectsWithTag("EditingGridElement");

        foreach (GameObject element in editingGridElements)
        {
            EditingGridElement script = element.GetComponent<EditingGridElement>();
            // Editing grid elements store their position with the axes swapped, as (y, x) of the
            // game grid; only the first match is unselected.
            if (script.arrayPosition == new Vector2((int) machineToMoveGameGridPosition.y, (int) machineToMoveGameGridPosition.x))
            {
                script.Unselect();
                break;
            }
        }

        movePhase = "WAITING_FOR_MACHINE";
    }

    public void ResetMovePhase()
    {
        movePhase = "WAITING_FOR_MACHINE";
    }
}
