/*
 * A row in the crafter's blueprint picker. SetBlueprint copies a blueprint with IsUnlocked forced
 * to true and draws its three requirements and its result. Click passes that copy to the
 * BlueprintSelectionListUIManager on the object named "BlueprintSelectionList" and plays a click
 * sound.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class BlueprintSelectionListItem : MonoBehaviour
{
    public Blueprint blueprint;

    private SoundManager soundManager;

    private void Start()
    {
        soundManager = GameObject.Find("Game").GetComponent<SoundManager>();
    }

    public void Click()
    {
        // GameObject.Find returns only active objects, so this works only while the picker is
        // open; SelectBlueprint then hides it.
        GameObject.Find("BlueprintSelectionList").GetComponent<BlueprintSelectionListUIManager>().SelectBlueprint(blueprint);
        soundManager.ButtonClick();
    }

    public void SetBlueprint(Blueprint bp)
    {
        // IsUnlocked is passed as true whatever the source holds, since the picker lists only
        // unlocked blueprints plus the empty one.
        blueprint = new Blueprint(
            bp.Result, bp.Requirements[0], bp.Requirements[0].quantity,
            bp.Requirements[1], bp.Requirements[1].quantity,
            bp.Requirements[2], bp.Requirements[2].quantity,
            true, bp.UnlockCost);
        SetBlueprintInformation();
    }

    private void SetBlueprintInformation()
    {
        Transform background = gameObject.transform.GetChild(0);
        Game game = GameObject.Find("Game").GetComponent<Game>();

        for (int i = 0; i < blueprint.Requirements.Length; i++)
        {
            background.GetChild(0).GetChild(i).GetComponent<Image>().sprite = game.resourceSprites.Where(s => s.name == "RESOURCES_" + blueprint.Requirements[i].id).First();
            background.GetChild(0).GetChild(i).GetChild(0).GetComponent<Text>().text = blueprint.Requirements[i].quantity.ToString();
            background.GetChild(0).GetChild(i).GetChild(1).GetComponent<Text>().text = blueprint.Requirements[i].name;

        }

        background.GetChild(1).GetComponent<Image>().sprite = game.resourceSprites.Where(s => s.name == "RESOURCES_" + blueprint.Result.id).First();
        background.GetChild(1).GetChild(0).GetComponent<Text>().text = blueprint.Result.name;
    }
}
