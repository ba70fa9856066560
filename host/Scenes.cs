/*
 * The two scenes of the game and the prefabs they instantiate, built in code in their plainest
 * working form, as the engine's scene files would hold them: every object a script finds by name
 * or reaches by child index, with its components, inspector values and wired buttons. Scene 0 is
 * the loading screen, which loads scene 1, the game. Objects are created in the order in which
 * the scripts' Awake and Start need each other.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds, in code, every sprite, prefab and scene object the game scripts need, and registers the
/// two scene builders with Engine. Register must run first: it resets the engine, empties both
/// caches, fills them with sprites and prefabs, and hands over BuildLoadingScene and
/// BuildGameScene, which look prefabs up in the dictionary by name when a scene loads. Small
/// helpers create one object with one component at a time and wire button clicks as persistent
/// listeners naming a target, a method and an optional argument. Machine prefabs share a tag, a
/// sprite, a tile-sized collider and a MachineController, then get a kind-specific controller and
/// named child points placed on tile edges.
/// </summary>
public static class Scenes
{
    /// <summary>World size of a grid tile: tile (row, column) lies at (column * TileSize, -row * TileSize).</summary>
    public const float TileSize = 1.92f;
    /// <summary>
    /// 0.96, the distance from a tile's centre to its edge, used for every point placed on an edge.
    /// </summary>
    private const float Half = TileSize / 2f;

    /// <summary>
    /// Each id becomes a machine prefab of that name with a "MACHINE_" + id sprite, is registered
    /// under Prefabs/Machines, and is also stored in prefabs under the id.
    /// </summary>
    public static readonly string[] MachineIds =
    {
        "STARTER", "ROLLER", "TIMED_ROLLER", "ROBOTIC_ARM", "SELECTOR_LEFT", "SELECTOR_RIGHT", "SELECTOR_MULTI",
        "CUTTER", "WIRE_DRAWER", "FURNACE", "CRAFTER", "SELLER", "FILTERED_ROBOTIC_ARM", "HYDRAULIC_PRESS",
        "SPLITTER", "SPLITTER_LEFT", "SPLITTER_RIGHT", "THREE_WAY_SPLITTER", "TRANSPORTER_INPUT", "TRANSPORTER_OUTPUT"
    };

    /// <summary>
    /// Prefabs by name, filled by BuildPrefabs and read by the scene builders when a scene loads.
    /// </summary>
    private static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
    /// <summary>
    /// Sprites by name, so every request for a name returns the same Sprite, sized by the first
    /// request; Sprite("NO_RESOURCE") is asked for many times but built once.
    /// </summary>
    private static readonly Dictionary<string, Sprite> sprites = new Dictionary<string, Sprite>();

    /// <summary>Builds the prefabs and sprites and registers both scenes with the engine.</summary>
    public static void Register()
    {
        // Both caches are cleared here, so a second call rebuilds every prefab and sprite instead
        // of reusing the earlier ones.
        Engine.ResetAll();
        prefabs.Clear();
        sprites.Clear();
        RegisterSprites();
        // Prefabs are built before the scenes are registered, because the scene builders read them
        // from the dictionary.
        BuildPrefabs();
        Engine.RegisterScene(0, BuildLoadingScene);
        Engine.RegisterScene(1, BuildGameScene);
    }

    private static Sprite Sprite(string name, float size = 1f)
    {
        if (!sprites.TryGetValue(name, out Sprite sprite))
        {
            // A square placeholder: size is used for both width and height.
            sprite = UnityEngine.Sprite.Placeholder(name, size, size);
            sprites[name] = sprite;
        }
        return sprite;
    }

    private static void RegisterSprites()
    {
        ResourceValues.Instance.SetValues();
        List<string> ids = ResourceValues.Instance.resources.Select(r => r.id).ToList();
        // The ids are copied into a list before Reset, so the loop below does not touch the
        // instance afterwards.
        ResourceValues.Reset();
        // NONE adds RESOURCES_NONE, which the resource prefabs use as their default sprite, at the
        // same 0.6 size.
        ids.Add("NONE");
        foreach (string id in ids)
        {
            foreach (string form in new[] { "", "_TWO", "_MULTI" })
            {
                // Three sprites per id: an id X gives RESOURCES_X, RESOURCES_X_TWO and
                // RESOURCES_X_MULTI, and Walk prints any image whose sprite has this prefix.
                Resources.Register("Sprites/Resources", Sprite("RESOURCES_" + id + form, 0.6f));
            }
        }
    }

    // ------------------------------------------------------------------ building blocks

    private static GameObject Obj(string name, GameObject parent = null, float x = 0f, float y = 0f)
    {
        GameObject g = new GameObject(name);
        if (parent != null)
        {
            // With worldPositionStays false, the x and y below are offsets from the parent rather
            // than world positions.
            g.transform.SetParent(parent.transform, false);
        }
        g.transform.localPosition = new Vector3(x, y, 0f);
        return g;
    }

    private static T Add<T>(GameObject g, Action<T> init = null) where T : Component
    {
        T component = g.AddComponent<T>();
        // The init runs right after AddComponent, before the next object is created, standing in
        // for values set in the inspector.
        init?.Invoke(component);
        return component;
    }

    private static GameObject Label(GameObject parent, string name, string text = "")
    {
        GameObject g = Obj(name, parent);
        // Label uses legacy Text and Tmp uses TextMeshProUGUI; Show reads whichever a script
        // expects.
        Add<Text>(g, t => t.text = text);
        return g;
    }

    private static GameObject Tmp(GameObject parent, string name, string text = "")
    {
        GameObject g = Obj(name, parent);
        Add<TextMeshProUGUI>(g, t => t.text = text);
        return g;
    }

    private static GameObject Picture(GameObject parent, string name, Sprite sprite = null)
    {
        GameObject g = Obj(name, parent);
        Add<Image>(g, i => i.sprite = sprite);
        return g;
    }

    /// <summary>Wires the button's click to target.method (with the argument, when given), as the inspector does.</summary>
    private static void Wire(GameObject button, UnityEngine.Object target, string method, object argument = null)
    {
        // An existing Button is reused, so wiring the same object twice gives one button with two
        // listeners, as both tutorial choices have.
        Button b = button.GetComponent<Button>() ?? Add<Button>(button);
        if (argument == null)
        {
            // Without an argument the listener calls a parameterless method; a null argument
            // cannot be passed this way.
            b.onClick.AddPersistentListener(target, method);
        }
        else
        {
            b.onClick.AddPersistentListener(target, method, argument);
        }
    }

    /// <summary>A button with an image and a text label as its first child.</summary>
    private static GameObject Btn(GameObject parent, string name, string label, UnityEngine.Object target = null, string method = null, object argument = null)
    {
        GameObject g = Picture(parent, name);
        Add<Button>(g);
        // Picture, then Button, then Label, so the label text is the button's child 0.
        Label(g, "Label", label);
        if (target != null)
        {
            Wire(g, target, method, argument);
        }
        return g;
    }

    /// <summary>A scroll view (child "ScrollView" with a ScrollRect) holding the content object "List".</summary>
    private static GameObject ScrollList(GameObject parent)
    {
        GameObject view = Obj("ScrollView", parent);
        Add<ScrollRect>(view);
        // The returned object is the content List, not the view; each panel's manager receives it
        // as its list.
        return Obj("List", view);
    }

    private static GameObject Close(GameObject panel, UIManager ui, string uiName)
    {
        // The close button calls UIManager.CloseUI with the panel's name string, such as
        // "SETTINGS".
        return Btn(panel, "CloseButton", "X", ui, "CloseUI", uiName);
    }

    // ------------------------------------------------------------------ prefabs

    private static void BuildPrefabs()
    {
        GameObject resource = ResourcePrefab("Resource", true);
        // Both resource prefabs are built, but only the moving one is stored in prefabs; the held
        // one only reaches the arms as their static prefab.
        GameObject held = ResourcePrefab("StaticResource", false);
        prefabs["Resource"] = resource;

        GameObject tile = Engine.Prefab("GridElement");
        // The tag makes Walk skip every tile, which keeps show output short on a 16 by 16 grid.
        tile.tag = "EditingGridElement";
        Add<SpriteRenderer>(tile, r => r.sprite = Sprite("GRID_ELEMENT", TileSize));
        Add<BoxCollider2D>(tile, c => c.size = new Vector2(TileSize, TileSize));
        Add<EditingGridElement>(tile, e =>
        {
            // Half-transparent green for building and red for destroying.
            e.buildSelectColor = new Color(0f, 1f, 0f, 0.5f);
            e.destroySelectColor = new Color(1f, 0f, 0f, 0.5f);
        });
        // The Selected child carries its own sprite on top of the tile.
        Add<SpriteRenderer>(Obj("Selected", tile), r => r.sprite = Sprite("GRID_SELECTED", TileSize));
        prefabs["GridElement"] = tile;

        GameObject cover = Engine.Prefab("LockedSpace");
        Add<SpriteRenderer>(cover, r => r.sprite = Sprite("LOCKED_SPACE", TileSize));
        Add<EditingGridLockedSpace>(cover);
        prefabs["LockedSpace"] = cover;

        foreach (string id in MachineIds)
        {
            GameObject machine = MachinePrefab(id, resource, held);
            prefabs[id] = machine;
            // Stored both by id in prefabs and by path through Resources, so machines can be found
            // either way.
            Resources.Register("Prefabs/Machines", machine);
        }

        BuildRowPrefabs();
    }

    private static GameObject ResourcePrefab(string name, bool moving)
    {
        GameObject g = Engine.Prefab(name);
        // The tag lets Show list top-level resources.
        g.tag = "Resource";
        Add<SpriteRenderer>(g, r => r.sprite = Sprite("RESOURCES_NONE", 0.6f));
        Add<CircleCollider2D>(g, c =>
        {
            // A radius of 0.3 matches the 0.6 sprite as its diameter.
            c.radius = 0.3f;
            // The held resource rides on its arm and takes no part in the collisions.
            c.enabled = moving;
        });
        Add<Rigidbody2D>(g);
        Add<ResourceController>(g, r =>
        {
            r.moveSpeed = 2f;
            // moveSpeed 2 and destroyTime 5.
            r.destroyTime = 5f;
        });
        return g;
    }

    private static void Point(GameObject machine, string name, float x, float y)
    {
        // A child point rotates with its machine, so an edge offset at rotation 0 stays on the
        // matching edge at any rotation.
        Obj(name, machine, x, y);
    }

    /// <summary>
    /// A machine faces up (+y) at rotation 0: its points lie on the edges of its tile, so that
    /// what it sends on reaches the tile next to it in that direction, whatever its rotation.
    /// </summary>
    private static GameObject MachinePrefab(string id, GameObject resource, GameObject held)
    {
        GameObject g = Engine.Prefab(id);
        g.tag = "Machine";
        Add<SpriteRenderer>(g, r => r.sprite = Sprite("MACHINE_" + id, TileSize));
        // The collider is kept in box because the robotic arm reshapes it below.
        BoxCollider2D box = Add<BoxCollider2D>(g, c => c.size = new Vector2(TileSize, TileSize));
        Add<MachineController>(g, m => m.machineId = id);
        // Every id in MachineIds has a case here; all but the filtered arm fall through to the
        // arrow at the end.
        switch (id)
        {
            case "STARTER":
                Add<StarterController>(g, s =>
                {
                    s.resourceGameobject = resource;
                    // A spawn quantity of 1 matches the "1" shown in the starter panel's Quantity
                    // text.
                    s.spawnQuantity = 1;
                });
                SpawnPoints(g);
                break;
            case "ROLLER":
                Add<RollerController>(g);
                // StopPoint sits on the front edge at (0, 0.96).
                Point(g, "StopPoint", 0f, Half);
                break;
            case "TIMED_ROLLER":
                // Duration 5, within the timed roller panel's maximum of 10.
                Add<TimedRollerController>(g, t => t.duration = 5f);
                Point(g, "StopPoint", 0f, Half);
                break;
            case "SELLER":
                // The seller gets no points.
                Add<SellerController>(g);
                break;
            case "CUTTER":
                // The four transforming machines get a MachineQueue before their controller; the
                // crafter gets a MachineInventory instead.
                Add<MachineQueue>(g);
                Add<CutterController>(g, c => c.resourceGameobject = resource);
                SpawnPoints(g);
                break;
            case "WIRE_DRAWER":
                Add<MachineQueue>(g);
                Add<WireDrawerController>(g, c => c.resourceGameobject = resource);
                SpawnPoints(g);
                break;
            case "FURNACE":
                Add<MachineQueue>(g);
                Add<FurnaceController>(g, c => c.resourceGameobject = resource);
                SpawnPoints(g);
                break;
            case "HYDRAULIC_PRESS":
                Add<MachineQueue>(g);
                Add<HydraulicPressController>(g, c => c.resourceGameobject = resource);
                SpawnPoints(g);
                break;
            case "CRAFTER":
                Add<MachineInventory>(g);
                Add<CrafterController>(g, c => c.resourceGameobject = resource);
                SpawnPoints(g);
                break;
            case "TRANSPORTER_INPUT":
            case "TRANSPORTER_OUTPUT":
                Add<TransporterController>(g, t =>
                {
                    t.resourceGameobject = resource;
                    // Both transporter ids share one controller; isInput tells them apart.
                    t.isInput = id == "TRANSPORTER_INPUT";
                });
                SpawnPoints(g);
                break;
            case "SELECTOR_LEFT":
            case "SELECTOR_RIGHT":
                Add<SelectorController>(g);
                // SideExit sits on the left or right edge at x = -0.96 or 0.96, FrontExit on the
                // front edge.
                Point(g, "SideExit", id == "SELECTOR_LEFT" ? -Half : Half, 0f);
                Point(g, "FrontExit", 0f, Half);
                break;
            case "SELECTOR_MULTI":
                Add<SelectorMultiController>(g);
                Point(g, "LeftExit", -Half, 0f);
                Point(g, "RightExit", Half, 0f);
                Point(g, "FrontExit", 0f, Half);
                break;
            case "SPLITTER":
            case "SPLITTER_LEFT":
            case "SPLITTER_RIGHT":
                Add<SplitterController>(g, s =>
                {
                    // resourcePrebab is the field's name as it stands.
                    s.resourcePrebab = resource;
                    s.oneDirectionLimit = 1;
                    s.twoDirectionLimit = 1;
                });
                // Child 0 takes the first count (the panel's left one), child 1 the second.
                Point(g, "FirstExit", id == "SPLITTER_RIGHT" ? 0f : -Half, id == "SPLITTER_RIGHT" ? Half : 0f);
                // SPLITTER exits left (-0.96, 0) then right (0.96, 0); SPLITTER_LEFT left then
                // front (0, 0.96); SPLITTER_RIGHT front then right.
                Point(g, "SecondExit", id == "SPLITTER_LEFT" ? 0f : Half, id == "SPLITTER_LEFT" ? Half : 0f);
                break;
            case "THREE_WAY_SPLITTER":
                // Same field values as the two-way splitters, with a third limit for the third
                // exit.
                Add<ThreeWaySplitterController>(g, s =>
                {
                    s.resourcePrebab = resource;
                    s.oneDirectionLimit = 1;
                    s.twoDirectionLimit = 1;
                    s.threeDirectionLimit = 1;
                });
                Point(g, "LeftExit", -Half, 0f);
                Point(g, "RightExit", Half, 0f);
                Point(g, "FrontExit", 0f, Half);
                break;
            case "ROBOTIC_ARM":
                // The arm picks up at its collider's centre, on the back edge of its tile, and
                // turns half round to put the resource down on the front edge. The collider stays
                // clear of both tiles' centres, so a tap there still finds a single machine.
                box.offset = new Vector2(0f, -Half);
                // Offset (0, -0.96) and size (1.92, 0.96) span y from -1.44 to -0.48, across the
                // back edge, leaving out y = 0 and the next tile's centre at y = -1.92.
                box.size = new Vector2(TileSize, Half);
                Add<RoboticArmController>(g, a =>
                {
                    a.resourcePrebab = resource;
                    // The held prefab is the one whose collider starts disabled.
                    a.staticResourcePrefab = held;
                });
                break;
            case "FILTERED_ROBOTIC_ARM":
                Add<FilteredRoboticArmController>(g, a =>
                {
                    a.resourcePrebab = resource;
                    a.staticResourcePrefab = held;
                });
                Arrow(g);
                // ClickCollider covers the whole tile but starts disabled.
                Add<BoxCollider2D>(Obj("ClickCollider", g), c =>
                {
                    c.size = new Vector2(TileSize, TileSize);
                    c.enabled = false;
                });
                GameObject arm = Obj("ArmCollider", g);
                // Radius 0.5 centred at (0, -0.96) spans y from -1.46 to -0.46, again clear of
                // both tile centres.
                Add<CircleCollider2D>(arm, c =>
                {
                    c.radius = 0.5f;
                    c.offset = new Vector2(0f, -Half);
                });
                Add<FilteredRoboticArmCollider>(arm);
                // The arrow was already added above, so falling through would add a second
                // DirectionArrow.
                return g;
        }
        Arrow(g);
        return g;
    }

    private static void SpawnPoints(GameObject machine)
    {
        // SpawnPoint at the tile centre, MoveToPoint on the front edge.
        Point(machine, "SpawnPoint", 0f, 0f);
        Point(machine, "MoveToPoint", 0f, Half);
    }

    private static void Arrow(GameObject machine)
    {
        // The arrow sits halfway to the front edge, at y = 0.48.
        Add<SpriteRenderer>(Obj("DirectionArrow", machine, 0f, Half / 2f), r => r.sprite = Sprite("DIRECTION_ARROW", 0.5f));
    }

    private static void BuildRowPrefabs()
    {
        GameObject build = Engine.Prefab("MachineBuildListItem");
        MachineBuildListItem buildItem = Add<MachineBuildListItem>(build);
        // The row's click goes to its own MachineBuildListItem; Unlocked and Locked each carry a
        // Name child.
        Wire(build, buildItem, "Click");
        GameObject unlocked = Obj("Unlocked", build);
        Picture(unlocked, "Image");
        Label(unlocked, "Name");
        Label(unlocked, "BuildPrice");
        GameObject locked = Obj("Locked", build);
        Label(locked, "Name");
        Label(locked, "UnlockPrice");
        prefabs["MachineBuildListItem"] = build;

        GameObject upgrade = Engine.Prefab("UpgradeListItem");
        // Wired like the build row, to its own UpgradeListItem.
        Wire(upgrade, Add<UpgradeListItem>(upgrade), "Click");
        Label(upgrade, "Description");
        Label(upgrade, "Price");
        prefabs["UpgradeListItem"] = upgrade;

        prefabs["BlueprintListItem"] = BlueprintRow<BlueprintListItem>(true);
        // Shop rows use TMP texts and have a Locked cover; selection rows use legacy Text and no
        // cover.
        prefabs["BlueprintSelectionListItem"] = BlueprintRow<BlueprintSelectionListItem>(false);

        GameObject resource = Engine.Prefab("ResourceSelectionListItem");
        Wire(resource, Add<ResourceSelectionListItem>(resource), "Click");
        Tmp(resource, "Name");
        Picture(resource, "Image");
        prefabs["ResourceSelectionListItem"] = resource;

        GameObject line = Engine.Prefab("AssemblyLineListItem");
        Wire(line, Add<AssemblyLineListItem>(line), "Click");
        Label(line, "Name");
        prefabs["AssemblyLineListItem"] = line;

        GameObject information = Engine.Prefab("InformationListItem");
        Add<InformationListItem>(information);
        Picture(information, "Image");
        Tmp(information, "Name");
        Tmp(information, "Description");
        prefabs["InformationListItem"] = information;

        GameObject inventory = Engine.Prefab("InventoryItem");
        Picture(inventory, "Image");
        Label(inventory, "Quantity");
        prefabs["InventoryItem"] = inventory;

        foreach (string name in new[] { "BonusButton", "RateButton", "FollowButton" })
        {
            GameObject side = Engine.Prefab(name);
            // Side buttons get an image and a button but no wiring and no label.
            Add<Image>(side);
            Add<Button>(side);
            prefabs[name] = side;
        }
    }

    /// <summary>Blueprint rows: requirements and result in child 0, and for the shop the locked cover in child 1.</summary>
    private static GameObject BlueprintRow<T>(bool shop) where T : MonoBehaviour
    {
        // The prefab takes the component type's name, e.g. BlueprintListItem.
        GameObject row = Engine.Prefab(typeof(T).Name);
        Wire(row, Add<T>(row), "Click");
        GameObject background = Obj("Background", row);
        GameObject requirements = Obj("Requirements", background);
        // Three requirement slots, Requirement1 to Requirement3, each with Quantity then Name.
        for (int i = 0; i < 3; i++)
        {
            GameObject requirement = Picture(requirements, "Requirement" + (i + 1));
            TextIn(requirement, "Quantity", shop);
            TextIn(requirement, "Name", shop);
        }
        GameObject result = Picture(background, "Result");
        TextIn(result, "Name", shop);
        if (shop)
        {
            GameObject locked = Obj("Locked", row);
            Tmp(locked, "Name");
            Tmp(locked, "Price");
        }
        return row;
    }

    private static void TextIn(GameObject parent, string name, bool tmp)
    {
        if (tmp)
        {
            Tmp(parent, name);
        }
        else
        {
            Label(parent, name);
        }
    }

    // ------------------------------------------------------------------ scene 0: loading screen

    private static void BuildLoadingScene()
    {
        GameObject canvas = Obj("LoadingScreen");
        GameObject bar = Obj("LoadingBar", canvas);
        // The fill starts at 0, so show prints it as a bar.
        Add<Image>(Obj("Fill", bar), i => i.fillAmount = 0f);
        Tmp(canvas, "LoadingText", "Loading");
        // The loader is its own root, apart from the LoadingScreen canvas.
        Add<LoadGame>(Obj("Loader"), l => l.dotAnimationInterval = 0.3f);
    }

    // ------------------------------------------------------------------ scene 1: the game

    private static void BuildGameScene()
    {
        // Created empty; the count of LockedSpaces' children is what show reports as locked tiles.
        Obj("LockedSpaces");
        Obj("Machines");

        GameObject grid = Obj("EditingGrid");
        Add<EditingGridCreation>(grid, c =>
        {
            // A 16 by 16 grid with 5 by 5 unlocked at the start, tiles laid out from the origin by
            // TileSize.
            c.gridWidth = 16;
            c.gridHeight = 16;
            c.unlockedGridWidth = 5;
            c.unlockedGridHeight = 5;
            c.startingPoint = Vector3.zero;
            c.gridElement = prefabs["GridElement"];
            c.lockedGridElement = prefabs["LockedSpace"];
        });
        Add<EditingGridController>(grid, c => c.selectionTouchTime = 0.2f);

        GameObject camera = Obj("Main Camera");
        // z = -1 puts the camera in front of the objects at z = 0.
        camera.transform.position = new Vector3(4.8f, -5f, -1f);
        camera.tag = "MainCamera";
        // An orthographic size of 10 shows 20 world units vertically and lies inside the 5 to 15
        // zoom range set below.
        Add<Camera>(camera, c => c.orthographicSize = 10f);
        Add<CameraMovement>(camera, c => c.moveSpeed = 10f);
        Add<CameraZoom>(camera, c =>
        {
            c.minZoom = 5f;
            c.maxZoom = 15f;
            c.zoomSpeed = 20f;
        });
        // The same 0.2 selection touch time as the grid controller.
        Add<MachineClickManager>(camera, c => c.selectionTouchTime = 0.2f);

        GameObject game = Obj("Game");
        // Build comes first: Game.Start loads the saved machines through the prefabs that Build.Start gathers.
        Add<Build>(game, b => b.resourceGameObject = prefabs["Resource"]);
        // Save interval of 10.
        Add<Game>(game, g => g.saveTime = 10f);
        Add<Data>(game);
        Add<Economy>(game, e =>
        {
            // Starting money 1000; destroying returns half the price.
            e.totalMoney = 1000f;
            e.unlockBaseCost = 100f;
            e.destroyReturnPercentage = 0.5f;
            e.modeActionMoneyAdd = new Color(0f, 1f, 0f);
            e.modeActionMoneySubtract = new Color(1f, 0f, 0f);
        });
        Add<Destroy>(game);
        Add<Rotate>(game);
        Add<Move>(game);
        Add<Unlock>(game);
        Add<SoundManager>(game, s =>
        {
            // Named placeholder clips; the AudioSource sits on the same object.
            s.buttonClickSound = new AudioClip { name = "BUTTON_CLICK" };
            s.editingGridClickSound = new AudioClip { name = "EDITING_GRID_CLICK" };
        });
        Add<AudioSource>(game);

        // The UI is built last and gets the grid so its confirm and cancel buttons can be wired to
        // the grid controller.
        BuildUI(grid);
    }

    private static void BuildUI(GameObject grid)
    {
        GameObject root = Obj("UI");
        UIManager ui = Add<UIManager>(root, u =>
        {
            u.increaseColor = new Color(0f, 1f, 0f);
            u.decreaseColor = new Color(1f, 0f, 0f);
            u.zeroColor = Color.white;
            u.increaseImage = Sprite("AVERAGE_INCREASE");
            u.decreaseImage = Sprite("AVERAGE_DECREASE");
            u.zeroImage = Sprite("AVERAGE_ZERO");
            u.pauseButton = Sprite("PAUSE");
            u.resumeButton = Sprite("RESUME");
        });

        // 0: the menu's seven buttons, named as MenuUIManager.Click expects
        GameObject menu = Obj("MenuUI", root);
        MenuUIManager menuManager = Add<MenuUIManager>(menu);
        foreach ((string name, string label) in new[] { ("BUILD_BUTTON", "Build"), ("DESTROY_BUTTON", "Destroy"), ("MOVE_BUTTON", "Move"), ("UPGRADE_BUTTON", "Upgrades"), ("UNLOCK_BUTTON", "Unlock"), ("BLUEPRINT_BUTTON", "Blueprints"), ("ASSEMBLY_LINE_BUTTON", "Lines") })
        {
            // Each button passes its own name as the argument, e.g. "BUILD_BUTTON".
            Btn(menu, name, label, menuManager, "Click", name);
        }

        // 1 to 6: money, average, pause, edit-finish buttons, mode money
        Tmp(root, "MoneyTxt");
        // AverageText uses legacy Text and MoneyTxt TMP, the two component types Show reads from
        // them.
        Label(root, "AverageText");
        Picture(root, "AverageImage");
        Btn(root, "PauseButton", "Pause", ui, "PauseButtonClick");
        GameObject finish = Obj("EditFinishButtons", root);
        // Added to the grid earlier in BuildGameScene.
        EditingGridController gridController = grid.GetComponent<EditingGridController>();
        Btn(finish, "ConfirmEditButton", "Confirm", gridController, "Confirm");
        Btn(finish, "CancelEditButton", "Cancel", gridController, "Cancel");
        GameObject modeMoney = Obj("ModeActionMoney", root);
        Add<ModeActionMoneyUIManager>(modeMoney, m => m.normalColor = Color.white);
        // Starts at "0".
        Label(modeMoney, "Value", "0");

        // 7: the panels that count as open UI
        BuildPanels(Obj("Panels", root), ui);

        // Everything from here on follows Panels, so the indices 0 to 7 above stay as they are.
        GameObject moveButtons = Obj("MoveModeButtons", root);
        MoveModeButtonsUIManager move = Add<MoveModeButtonsUIManager>(moveButtons);
        Btn(moveButtons, "MoveButton", "Move", move, "MoveButtonClick");
        Btn(moveButtons, "RotateButton", "Rotate", move, "RotateButtonClick");
        // The confirm button sits on the root, outside MoveModeButtons, but is wired to the same
        // manager.
        Btn(root, "MoveModeConfirmButton", "Done", move, "ConfirmButton");

        Add<NotificationSideMenuUIManager>(Obj("NotificationSideMenu", root), n =>
        {
            // Times of 30, 60 and 90 for the bonus, rate and follow prompts.
            n.bonusTime = 30f;
            n.rateTime = 60f;
            n.followTime = 90f;
            n.bonusButtonPrefab = prefabs["BonusButton"];
            n.rateButtonPrefab = prefabs["RateButton"];
            n.followButtonPrefab = prefabs["FollowButton"];
        });

        Btn(root, "SettingsButton", "Settings", ui, "OpenUI", "SETTINGS");
        // Both open panels through UIManager.OpenUI by name.
        Btn(root, "InformationButton", "Information", ui, "OpenUI", "INFORMATION_LIST");

        BuildGuidedTutorial(root);
    }

    private static void BuildGuidedTutorial(GameObject root)
    {
        GameObject tutorial = Obj("GuidedTutorial", root);
        GuidedTutorial guide = Add<GuidedTutorial>(tutorial);
        // Eight pages, each built as its own Phase1 step.
        string[] pages =
        {
            "Welcome to your factory!", "Starters create basic resources.", "Rollers carry resources along the line.",
            "Sellers sell what reaches them.", "Machines use electricity on every action.", "Build machines with the Build button.",
            "Unlock more space and machines as you earn.", "Let's build your first line."
        };
        GameObject phase1 = Obj("Phase1", tutorial);
        for (int i = 0; i < pages.Length; i++)
        {
            GameObject step = Obj("Step" + (i + 1), phase1);
            Label(step, "Text", pages[i]);
            // Every page has its own Next button calling NextStep.
            Btn(step, "NextButton", "Next", guide, "NextStep");
        }
        // Phases 2 and 3 hold only text, with no button.
        Label(Obj("Phase2", tutorial), "Text", "Open Build and place a Starter.");
        Label(Obj("Phase3", tutorial), "Text", "Now place a Seller in front of the line.");
        GameObject phase4 = Obj("Phase4", tutorial);
        Label(Obj("Step1", phase4), "Text", "Tap your Starter.");
        Label(Obj("Step2", phase4), "Text", "Tap Select to choose its resource.");
        GameObject last = Obj("Step3", phase4);
        Label(last, "Text", "Your line is running. Have fun!");
        // The last step's Finish also calls NextStep.
        Btn(last, "NextButton", "Finish", guide, "NextStep");
    }

    private static void BuildPanels(GameObject panels, UIManager ui)
    {
        GameObject selection = Obj("TutorialSelection", panels);
        Label(selection, "Text", "How would you like to learn?");
        GameObject textChoice = Btn(selection, "TextTutorialButton", "Text tutorial", ui, "OpenUI", "TUTORIAL");
        // Each tutorial choice carries two listeners: the text one opens TUTORIAL and closes the
        // selection, the guided one closes the selection and opens GUIDED_TUTORIAL.
        Wire(textChoice, ui, "CloseUI", "TUTORIAL_SELECTION");
        GameObject guidedChoice = Btn(selection, "GuidedTutorialButton", "Guided tutorial", ui, "CloseUI", "TUTORIAL_SELECTION");
        Wire(guidedChoice, ui, "OpenUI", "GUIDED_TUTORIAL");

        GameObject text = Obj("TextTutorial", panels);
        Label(text, "Page1", "Build starters to create resources, rollers to move them and sellers to sell them.");
        Label(text, "Page2", "Cutters, wire drawers, furnaces and presses turn basic resources into gears, wires, liquids and plates.");
        Label(text, "Page3", "Unlock blueprints to craft valuable products, and upgrades to make your lines faster.");
        Close(text, ui, "TUTORIAL");

        GameObject build = Obj("MachineBuildingList", panels);
        GameObject buildList = ScrollList(build);
        Add<MachineBuildListUIManager>(build, m =>
        {
            m.buildListItem = prefabs["MachineBuildListItem"];
            m.list = buildList;
        });
        Close(build, ui, "MACHINE_BUILDING_LIST");

        GameObject upgrades = Obj("UpgradeList", panels);
        GameObject upgradeList = ScrollList(upgrades);
        Add<UpgradeListUIManager>(upgrades, u =>
        {
            u.upgradeItem = prefabs["UpgradeListItem"];
            u.list = upgradeList;
        });
        Close(upgrades, ui, "UPGRADE_LIST");

        GameObject blueprints = Obj("BlueprintList", panels);
        GameObject blueprintList = ScrollList(blueprints);
        Add<BlueprintListUIManager>(blueprints, b =>
        {
            b.item = prefabs["BlueprintListItem"];
            b.list = blueprintList;
        });
        Close(blueprints, ui, "BLUEPRINT_LIST");

        GameObject lines = Obj("AssemblyLineList", panels);
        Label(lines, "Title", "Assembly lines");
        GameObject lineList = ScrollList(lines);
        // Built by hand rather than with Btn, since its target does not exist yet; Label and Price
        // must exist before the manager receives the object.
        GameObject newLine = Obj("NewAssemblyLine", lines);
        Add<Image>(newLine);
        Add<Button>(newLine);
        Label(newLine, "Label", "New line");
        Label(newLine, "Price");
        AssemblyLineListUIManager lineManager = Add<AssemblyLineListUIManager>(lines, l =>
        {
            l.item = prefabs["AssemblyLineListItem"];
            l.list = lineList;
            l.newAssemblyLine = newLine;
            // The base cost of a new line is 10000.
            l.baseCost = 10000f;
        });
        // Wired only now, because the manager's init needs newLine already built.
        Wire(newLine, lineManager, "NewAssemblyLine");
        Btn(lines, "DetailsButton", "Details", ui, "OpenUI", "DETAILS");
        Close(lines, ui, "ASSEMBLY_LINE_LIST");

        GameObject information = Obj("InformationList", panels);
        GameObject informationList = ScrollList(information);
        Add<InformationListUIManager>(information, i =>
        {
            i.item = prefabs["InformationListItem"];
            i.list = informationList;
        });
        Close(information, ui, "INFORMATION_LIST");

        GameObject offline = Obj("OfflineMoneyGained", panels);
        OfflineMoneyGainedUIManager offlineManager = Add<OfflineMoneyGainedUIManager>(offline);
        Label(offline, "Title", "Welcome back!");
        Label(offline, "Text", "While you were away you earned");
        Tmp(offline, "Amount", "0");
        // The doubling button calls the offline manager.
        Btn(offline, "TwoTimesButton", "x2 (watch an ad)", offlineManager, "TwoTimesButtonClick");
        Close(offline, ui, "OFFLINE_MONEY_GAINED");

        GameObject settings = Obj("Settings", panels);
        Add<SettingsUIManager>(settings, s =>
        {
            s.onColor = new Color(0f, 1f, 0f);
            s.offColor = new Color(1f, 0f, 0f);
            s.onSprite = Sprite("SOUND_ON");
            s.offSprite = Sprite("SOUND_OFF");
        });
        Label(settings, "Title", "Settings");
        GameObject sound = Btn(settings, "SoundButton", "Sound", settings.GetComponent<SettingsUIManager>(), "AudioButtonClick");
        // State follows the Label child, so show prints the button as "Sound | ON".
        Tmp(sound, "State", "ON");
        Btn(settings, "RestartButton", "Restart", ui, "OpenUI", "RESTART_MESSAGE");
        Close(settings, ui, "SETTINGS");

        GameObject bonus = Obj("BonusAd", panels);
        BonusAdUIManager bonusManager = Add<BonusAdUIManager>(bonus);
        Label(bonus, "Title", "Bonus");
        Label(bonus, "Text", "Watch an ad to earn");
        Tmp(bonus, "Amount");
        Btn(bonus, "WatchAdButton", "Watch ad", bonusManager, "WatchAdButtonClick");
        Close(bonus, ui, "BONUS");

        GameObject rate = Obj("RateGame", panels);
        RateUIManager rateManager = Add<RateUIManager>(rate);
        Label(rate, "Text", "Enjoying the game? Rate it!");
        Btn(rate, "RateButton", "Rate", rateManager, "ShowRate");
        Btn(rate, "NoThanksButton", "No thanks", rateManager, "DontShowAgain");
        Close(rate, ui, "RATE");

        GameObject follow = Obj("FollowTwitter", panels);
        FollowUIManager followManager = Add<FollowUIManager>(follow);
        Label(follow, "Text", "Follow us for news!");
        Btn(follow, "FollowButton", "Follow", followManager, "ShowFollow");
        Btn(follow, "NoThanksButton", "No thanks", followManager, "DontShowAgain");
        Close(follow, ui, "FOLLOW");

        GameObject details = Obj("AssemblyLineDetails", panels);
        GameObject average = Tmp(details, "LineAverage");
        GameObject nameInput = Obj("NameInput", details);
        // The input field sits on NameInput, while the manager receives the GameObject itself.
        TMP_InputField input = Add<TMP_InputField>(nameInput);
        AssemblyLineDetailsUIManager detailsManager = Add<AssemblyLineDetailsUIManager>(details, d =>
        {
            d.avgText = average;
            d.input = nameInput;
            d.increaseColor = new Color(0f, 1f, 0f);
            d.decreaseColor = new Color(1f, 0f, 0f);
            d.nullColor = Color.white;
        });
        // Commands.Type invokes onEndEdit, so typing into UI/Panels/AssemblyLineDetails/NameInput
        // reaches ChangeName.
        input.onEndEdit.AddPersistentListener(detailsManager, "ChangeName");
        Close(details, ui, "DETAILS");

        GameObject restart = Obj("RestartMessage", panels);
        // The restart panel has no close button, only Yes and No.
        Restart restartManager = Add<Restart>(restart);
        Label(restart, "Text", "Restart the game? Everything will be lost.");
        Btn(restart, "ConfirmButton", "Yes", restartManager, "ConfirmButtonClick");
        Btn(restart, "DeclineButton", "No", restartManager, "DeclineButtonClick");

        GameObject resources = Obj("ResourceSelectionList", panels);
        GameObject resourceList = ScrollList(resources);
        Add<ResourceSelectionListUIManager>(resources, r =>
        {
            r.item = prefabs["ResourceSelectionListItem"];
            r.list = resourceList;
            r.noResourceSelected = Sprite("NO_RESOURCE");
        });
        Close(resources, ui, "RESOURCE_SELECTION_LIST");

        GameObject blueprintSelection = Obj("BlueprintSelectionList", panels);
        GameObject blueprintSelectionList = ScrollList(blueprintSelection);
        Add<BlueprintSelectionListUIManager>(blueprintSelection, b =>
        {
            b.item = prefabs["BlueprintSelectionListItem"];
            b.list = blueprintSelectionList;
        });
        Close(blueprintSelection, ui, "BLUEPRINT_SELECTION_LIST");

        BuildMachinePanels(panels, ui);
    }

    /// <summary>Child 0: a select button holding the chosen resource's image and name.</summary>
    private static void ResourceSlot(GameObject panel, string name, MonoBehaviour manager, string method)
    {
        GameObject slot = Picture(panel, name);
        // Picture has no Button, so Wire adds one.
        Wire(slot, manager, method);
        Picture(slot, "Image", Sprite("NO_RESOURCE"));
        Label(slot, "Name", "Select");
    }

    private static void BuildMachinePanels(GameObject panels, UIManager ui)
    {
        GameObject starter = Obj("StarterMachineUI", panels);
        StarterMachineUIManager starterManager = Add<StarterMachineUIManager>(starter, s => s.noResourceSelected = Sprite("NO_RESOURCE"));
        ResourceSlot(starter, "Resource", starterManager, "SelectResource");
        Label(starter, "ElectricityCost");
        Label(starter, "ActionTime");
        GameObject spawn = Obj("SpawnQuantity", starter);
        // UP and DOWN go to the same method as its argument.
        Btn(spawn, "UpButton", "+", starterManager, "ButtonClick", "UP");
        Btn(spawn, "DownButton", "-", starterManager, "ButtonClick", "DOWN");
        Tmp(spawn, "Quantity", "1");
        Close(starter, ui, "STARTER_MACHINE_UI");

        TransformingPanel<CutterMachineUIManager>(panels, ui, "CutterMachineUI", "CUTTER_MACHINE_UI");
        TransformingPanel<WireDrawerMachineUIManager>(panels, ui, "WireDrawerMachineUI", "WIRE_DRAWER_MACHINE_UI");
        TransformingPanel<FurnaceMachineUIManager>(panels, ui, "FurnaceMachineUI", "FURNACE_MACHINE_UI");
        TransformingPanel<HydraulicPressMachineUIManager>(panels, ui, "HydraulicPressMachineUI", "HYDRAULIC_PRESS_MACHINE_UI");

        GameObject crafter = Obj("CrafterMachineUI", panels);
        GameObject blueprint = Obj("Blueprint", crafter);
        GameObject requirements = Obj("Requirements", blueprint);
        for (int i = 0; i < 3; i++)
        {
            GameObject requirement = Picture(requirements, "Requirement" + (i + 1), Sprite("NO_RESOURCE"));
            Label(requirement, "Quantity", "0");
            Label(requirement, "Name", "None");
        }
        GameObject result = Obj("Result", blueprint);
        // A bare button, wired at the end once the crafter manager exists.
        Add<Button>(result);
        Picture(result, "Image", Sprite("NO_RESOURCE"));
        Label(result, "Name", "Select");
        GameObject inventory = Obj("Inventory", crafter);
        Label(crafter, "ElectricityCost");
        Label(crafter, "ActionTime");
        CrafterMachineUIManager crafterManager = Add<CrafterMachineUIManager>(crafter, c =>
        {
            c.noResourceSelected = Sprite("NO_RESOURCE");
            // The empty Inventory container and the InventoryItem prefab both go to the manager.
            c.inventory = inventory;
            c.inventoryItem = prefabs["InventoryItem"];
            c.craftRequirements = requirements;
        });
        Wire(result, crafterManager, "SelectBlueprint");
        Btn(crafter, "ClearInventoryButton", "Clear", crafterManager, "ClearInventoryButton");
        Close(crafter, ui, "CRAFTER_MACHINE_UI");

        // Both selector panels use the same manager type and differ only in object and UI names.
        foreach ((string name, string uiName) in new[] { ("LeftSelectorMachineUI", "LEFT_SELECTOR_MACHINE_UI"), ("RightSelectorMachineUI", "RIGHT_SELECTOR_MACHINE_UI") })
        {
            GameObject selector = Obj(name, panels);
            SingleSelectorMachineUIManager selectorManager = Add<SingleSelectorMachineUIManager>(selector, s => s.noResourceSelected = Sprite("NO_RESOURCE"));
            ResourceSlot(selector, "Resource", selectorManager, "SelectResource");
            Label(selector, "ElectricityCost");
            Close(selector, ui, uiName);
        }

        GameObject multi = Obj("MultiSelectorMachineUI", panels);
        MultiSelectorMachineUIManager multiManager = Add<MultiSelectorMachineUIManager>(multi, m => m.noResourceSelected = Sprite("NO_RESOURCE"));
        ResourceSlot(multi, "LeftResource", multiManager, "SelectLeftResource");
        ResourceSlot(multi, "RightResource", multiManager, "SelectRightResource");
        Label(multi, "ElectricityCost");
        Close(multi, ui, "MULTI_SELECTOR_MACHINE_UI");

        GameObject timed = Obj("TimedRollerMachineUI", panels);
        // The duration can go up to 10.
        TimedRollerUIManager timedManager = Add<TimedRollerUIManager>(timed, t => t.maxDuration = 10);
        Label(timed, "ElectricityCost");
        Btn(timed, "UpButton", "+", timedManager, "UpButtonClick");
        Btn(timed, "DownButton", "-", timedManager, "DownButtonClick");
        Label(timed, "Title", "Turns every (s)");
        Tmp(timed, "Duration");
        Close(timed, ui, "TIMED_ROLLER_MACHINE_UI");

        GameObject transporter = Obj("TransporterMachineUI", panels);
        TransporterMachineUIManager transporterManager = Add<TransporterMachineUIManager>(transporter);
        Label(transporter, "ElectricityCost");
        Btn(transporter, "UpButton", "+", transporterManager, "UpButtonClick");
        Btn(transporter, "DownButton", "-", transporterManager, "DownButtonClick");
        Label(transporter, "Title", "Transporter id");
        Tmp(transporter, "Id");
        Close(transporter, ui, "TRANSPORTER_MACHINE_UI");

        GameObject arm = Obj("FilteredRoboticArmMachineUI", panels);
        FilteredRoboticArmUIManager armManager = Add<FilteredRoboticArmUIManager>(arm, a => a.noResourceSelected = Sprite("NO_RESOURCE"));
        ResourceSlot(arm, "Resource", armManager, "SelectResource");
        Label(arm, "ElectricityCost");
        Close(arm, ui, "FILTERED_ROBOTIC_ARM_MACHINE_UI");

        foreach ((string name, string uiName) in new[] { ("SplitterMachineUI", "SPLITTER_MACHINE_UI"), ("LeftSplitterMachineUI", "SPLITTER_LEFT_MACHINE_UI"), ("RightSplitterMachineUI", "SPLITTER_RIGHT_MACHINE_UI") })
        {
            GameObject splitter = Obj(name, panels);
            SplitterMachineUIManager splitterManager = Add<SplitterMachineUIManager>(splitter);
            // Assigned after Add rather than in an init, because Counter needs the manager to wire
            // its buttons.
            splitterManager.leftTextGameObject = Counter(splitter, splitterManager, "LEFT");
            splitterManager.rightTextGameObject = Counter(splitter, splitterManager, "RIGHT");
            Close(splitter, ui, uiName);
        }

        GameObject threeWay = Obj("ThreeWaySplitterMachineUI", panels);
        ThreeWaySplitterMachineUIManager threeWayManager = Add<ThreeWaySplitterMachineUIManager>(threeWay);
        threeWayManager.leftTextGameObject = Counter(threeWay, threeWayManager, "LEFT");
        threeWayManager.rightTextGameObject = Counter(threeWay, threeWayManager, "RIGHT");
        threeWayManager.centerTextGameObject = Counter(threeWay, threeWayManager, "CENTER");
        Close(threeWay, ui, "THREE_WAY_SPLITTER_MACHINE_UI");
    }

    /// <summary>A splitter count: its up and down buttons and the text that shows it.</summary>
    private static GameObject Counter(GameObject panel, MonoBehaviour manager, string side)
    {
        // "LEFT" becomes "Left", giving LeftUp and LeftDown with arguments LEFT_TOP and
        // LEFT_BOTTOM, and the text LeftCount.
        string name = side.Substring(0, 1) + side.Substring(1).ToLowerInvariant();
        Btn(panel, name + "Up", "+", manager, "ButtonClick", side + "_TOP");
        Btn(panel, name + "Down", "-", manager, "ButtonClick", side + "_BOTTOM");
        return Tmp(panel, name + "Count");
    }

    /// <summary>Cutter, wire drawer, furnace and press panels: input and output, the queue, cost, time, clear.</summary>
    private static void TransformingPanel<T>(GameObject panels, UIManager ui, string name, string uiName) where T : MonoBehaviour
    {
        GameObject panel = Obj(name, panels);
        T manager = Add<T>(panel);
        // The constraint only ensures a MonoBehaviour, so each T passed here must declare a public
        // field named noResourceSelected.
        typeof(T).GetField("noResourceSelected").SetValue(manager, Sprite("NO_RESOURCE"));
        GameObject resources = Obj("Resources", panel);
        Label(Picture(resources, "Input", Sprite("NO_RESOURCE")), "Name", "None");
        Label(Picture(resources, "Output", Sprite("NO_RESOURCE")), "Name", "None");
        GameObject queue = Obj("Queue", panel);
        // Five queue slots, Slot1 to Slot5.
        for (int i = 0; i < 5; i++)
        {
            Picture(queue, "Slot" + (i + 1), Sprite("NO_RESOURCE"));
        }
        Label(panel, "ElectricityCost");
        Label(panel, "ActionTime");
        Btn(panel, "ClearQueueButton", "Clear queue", manager, "ClearQueueButton");
        Close(panel, ui, uiName);
    }
}
