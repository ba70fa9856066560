/*
 * Carries out a confirmed destroy. For each selected grid cell it undoes the bookkeeping the
 * machine held in Game: the starter and transporter counts, their limit flags, and the
 * transporter's placement. It then removes the object at once. Afterwards it clears the assembly
 * line's seller flag if no seller is left. Last, it credits the refund Economy staged for the
 * selection and leaves destroy mode through Game, which also saves the machines.
 */
using System.Linq;
using UnityEngine;

public class Destroy : MonoBehaviour
{
    private Game game;

    private void Start()
    {
        game = gameObject.GetComponent<Game>();
    }

    private void DestroyModeOff()
    {
        game.DestroyModeOff();
    }

    // ---------------------------------DESTROYING STUFF--------------------------------------------

    // Destroys the selected machines
    public void DestroyMachines(Vector2[] selectedPositions)
    {
        // Destroy all selected machines
        foreach (Vector2 pos in selectedPositions)
        {
            var gameGrid = game.gameGrid;
            // The grid is indexed row then column, so a selected position (x=3, y=5) reads
            // gameGrid[5,3].
            var machineToDestroy = gameGrid[(int)pos.y, (int)pos.x].gameObject;

            Debug.Log(machineToDestroy.GetComponent<MachineController>().machineId);

            switch (machineToDestroy.GetComponent<MachineController>().machineId)
            {
                case "STARTER":
                    game.starterCount--;
                    // Dropping below the PlayerPrefs limit allows placing starters again: with a
                    // limit of 8 and the count going from 8 to 7, the max flag is cleared.
                    if (game.starterCount < PlayerPrefs.GetInt("MAX_STARTERS"))
                    {
                        game.SetIsMaxStarters(false);
                    }
                    break;

                case "TRANSPORTER_INPUT":
                    Transporter transporterInputToDestroy =
                        machineToDestroy.GetComponent<TransporterController>().transporter;
                    transporterInputToDestroy.isPlaced = false;
                    transporterInputToDestroy.assemblyLineId = -1;
                    game.transporterInputCount--;
                    if (game.transporterInputCount < PlayerPrefs.GetInt("MAX_TRANSPORTER_INPUT"))
                    {
                        game.isMaxTransporterInputs = false;
                    }
                    break;

                case "TRANSPORTER_OUTPUT":
                    Transporter transporterOutputToDestroy =
                        machineToDestroy.GetComponent<TransporterController>().transporter;
                    transporterOutputToDestroy.isPlaced = false;
                    transporterOutputToDestroy.assemblyLineId = -1;
                    game.transporterOutputCount--;
                    if (game.transporterOutputCount < PlayerPrefs.GetInt("MAX_TRANSPORTER_OUTPUT"))
                    {
                        game.isMaxTransporterOutputs = false;
                    }
                    break;

                default:
                    break;
            }

            // DestroyImmediate is used instead of Destroy so the tag search below no longer finds
            // these machines. A deferred Destroy would still return them until the end of the
            // frame, and the seller check would then see removed machines.
            DestroyImmediate(gameGrid[(int)pos.y, (int)pos.x].gameObject);
        }

        // Check if there is still a seller in the assembly line after machine destroy
        GameObject[] machines = GameObject.FindGameObjectsWithTag("Machine");

        var sellerInGame = machines
            .Where(m =>
                m.GetComponent<MachineController>().machineId == "SELLER")
            .FirstOrDefault();

        if (sellerInGame == null)
        {
            game.assemblyLineSelected.ContainsSeller = false;
        }

        // The refund was staged earlier by Economy.UpdateDestroyMoneyGained, and this call applies
        // it and clears it.
        gameObject.GetComponent<Economy>().AddActionModeValue();
        DestroyModeOff();
    }
}
