/*
 * Rotate mode turns one machine at a time by 90 degrees about the z axis, picking it by its game
 * grid position. RotateModeOn records each machine's rotation, and RotateModeOff clears that
 * record and hands control back to Game.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class Rotate : MonoBehaviour
{
    private List<Quaternion> oldMachineRotations;

    private void Start()
    {
        oldMachineRotations = new List<Quaternion>();
    }

    public void RotateModeOn()
    {
        GameObject[] machines = GameObject.FindGameObjectsWithTag("Machine");
        for(int i = 0; i < machines.Length; i++)
        {
            oldMachineRotations.Add(machines[i].transform.rotation);
        }
    }

    public void RotateModeOff()
    {
        oldMachineRotations.Clear();
        gameObject.GetComponent<Game>().RotateModeOff();
    }

    public void RotateMachine(Vector2 selectedPostion)
    {
        GameObject[] machines = GameObject.FindGameObjectsWithTag("Machine");

        // First throws if no machine has the selected grid position.
        GameObject selectedMachine = (from machine in machines where machine.GetComponent<MachineController>().gameGridPosition == selectedPostion select machine.gameObject).First();

        selectedMachine.transform.Rotate(0, 0, 90);
    }
}
