/*
 * A row in the blueprint shop shows a blueprint's requirements and result, and, while the
 * blueprint is locked, a lock overlay with its name and unlock price. SetBlueprint copies the
 * given blueprint and fills the row. Click calls Unlock, which charges the price, flags both the
 * shared BlueprintValues entry and this copy as unlocked, hides the overlay, saves, and then
 * unlocks and saves the resource the blueprint produces. Economy and SoundManager are found on the
 * "Game" object in Awake.
 */
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class BlueprintListItem : MonoBehaviour
{
    public Blueprint blueprint;

    private Economy economy;
    private SoundManager soundManager;

    public void Awake()
    {
        economy = GameObject.Find("Game").GetComponent<Economy>();
        soundManager = GameObject.Find("Game").GetComponent<SoundManager>();
    }

    public void Click()
    {
        if (!blueprint.IsUnlocked)
        {
            Unlock();
            // The click sound plays whether or not Unlock could afford the price.
            soundManager.ButtonClick();
        }
    }

    public void SetBlueprint(Blueprint bp)
    {
        // Builds a separate Blueprint from requirements 0 to 2, so the source needs at least
        // three; because this row edits its own copy, Unlock must update the shared list entry
        // separately.
        blueprint = new Blueprint(
            bp.Result, bp.Requirements[0], bp.Requirements[0].quantity,
            bp.Requirements[1], bp.Requirements[1].quantity,
            bp.Requirements[2], bp.Requirements[2].quantity,
            bp.IsUnlocked, bp.UnlockCost);
        SetInformation();
        SetLockedInformation();
    }

    private void SetInformation()
    {
        Transform background = gameObject.transform.GetChild(0);
        Game game = GameObject.Find("Game").GetComponent<Game>();

        for (int i = 0; i < blueprint.Requirements.Length; i++)
        {
            // The i-th requirement fills the i-th child slot, and its sprite is the one named
            // "RESOURCES_" plus the resource id; First throws if no sprite has that name.
            background.GetChild(0).GetChild(i).GetComponent<Image>().sprite = game.resourceSprites.Where(s => s.name == "RESOURCES_" + blueprint.Requirements[i].id).First();
            background.GetChild(0).GetChild(i).GetChild(0).GetComponent<TextMeshProUGUI>().text = blueprint.Requirements[i].quantity.ToString();
            background.GetChild(0).GetChild(i).GetChild(1).GetComponent<TextMeshProUGUI>().text = blueprint.Requirements[i].name;
        }

        background.GetChild(1).GetComponent<Image>().sprite = game.resourceSprites.Where(s => s.name == "RESOURCES_" + blueprint.Result.id).First();
        background.GetChild(1).GetChild(0).GetComponent<TextMeshProUGUI>().text = blueprint.Result.name;
    }

    private void SetLockedInformation()
    {
        Transform locked = gameObject.transform.GetChild(1);

        if (!blueprint.IsUnlocked)
        {
            locked.GetChild(0).GetComponent<TextMeshProUGUI>().text = blueprint.Result.name;
            locked.GetChild(1).GetComponent<TextMeshProUGUI>().text = Methods.TransformNumberToSuffixes(blueprint.UnlockCost, 10000);
        }
        else
        {
            // An unlocked row hides the overlay and disables its Button, so it can no longer be
            // clicked.
            locked.gameObject.SetActive(false);
            gameObject.GetComponent<Button>().enabled = false;
        }
    }

    private void Unlock()
    {
        // Money equal to the unlock cost is enough here.
        if (economy.totalMoney >= blueprint.UnlockCost)
        {
            // Unlock blueprint
            int index = BlueprintValues.Instance.blueprints.FindIndex(b => b.Result.id == blueprint.Result.id);
            // The shared entry is found by result id and flagged, and the row's own copy is
            // flagged on the next line.
            BlueprintValues.Instance.blueprints[index].IsUnlocked = true;
            blueprint.IsUnlocked = true;

            // Subtract player money
            economy.SubtractValue(blueprint.UnlockCost, "BLUEPRINT_UNLOCK");

            // Update UI
            SetLockedInformation();

            // Save
            Data data = economy.gameObject.GetComponent<Data>();
            data.SaveBlueprintValues();

            // Unlock resource it produces
            index = ResourceValues.Instance.resources.FindIndex(r => r.id == BlueprintValues.Instance.blueprints[index].Result.id);
            // index is reused: it now points at the resource whose id matches the blueprint's
            // result, which is flagged unlocked and saved.
            ResourceValues.Instance.resources[index].isUnlocked = true;
            data.SaveResourceValues();
        }
    }
}
