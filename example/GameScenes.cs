// The engine's part of starting the game: the scenes of the build, built in code from the game's own
// components with the values an inspector would hold (the scene files are not in the repository).
using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Yarn.Unity;

public static class GameScenes
{
    /// <summary>
    /// Template item object built once in Setup, outside any scene: a Collectable with its prompt,
    /// holding Key. BuildStatic hands it to the Collector as itemContainer, and BuildRoom hands it
    /// to MainAreaState.
    /// </summary>
    public static GameObject ItemContainer;
    /// <summary>
    /// Template for one dialogue option: an Indicator text and a Label text under one DialogOption.
    /// BuildStatic hands it to DialogSystem.
    /// </summary>
    public static GameObject DialogOptionPrefab;
    /// <summary>
    /// The single Item asset for the key, shared by the template in ItemContainer and the key lying
    /// in Room.
    /// </summary>
    public static Item Key;

    /// <summary>Makes the prefabs and lists the scenes in build order: MainMenu, Static, Room.</summary>
    public static void Setup()
    {
        // Everything Setup builds is made before any scene loads, so Program.Main must call Setup
        // before SceneManager.LoadScene. The build methods below read these three fields when
        // their scenes load.
        ItemContainer = new GameObject("Item");
        // Prompt reads an Interactable from the same object, so adding Collectable has to bring
        // one along; none is added here.
        Prompt(ItemContainer.AddComponent<Collectable>());
        Key = CreateItem("Key", ItemType.Key);
        ItemContainer.GetComponent<Collectable>().item = Key;

        DialogOptionPrefab = new GameObject("Option");
        var option = DialogOptionPrefab.AddComponent<DialogOption>();
        // Both texts sit on child objects, so the indicator and the label can be set separately.
        // Program.Report prints them joined, indicator first.
        option.selectionIndicator = Child(DialogOptionPrefab, "Indicator").AddComponent<Text>();
        option.text = Child(DialogOptionPrefab, "Label").AddComponent<Text>();

        // The order of these calls is the build order: MainMenu gets index 0, Static 1 and Room 2.
        // SceneManager.LoadScene(0) in Program.Main and FadeTo("Room", 2, ...) in BuildMainMenu
        // both depend on it.
        EngineHost.AddScene("MainMenu", BuildMainMenu);
        EngineHost.AddScene("Static", BuildStatic);
        EngineHost.AddScene("Room", BuildRoom);
    }

    /// <summary>
    /// Builds an Item whose asset name and title are both the given title; its sound and sprites
    /// carry only names. For example, CreateItem("Key", ItemType.Key) gives sprites named
    /// Key_ground and Key_ui and a clip named pickup.
    /// </summary>
    public static Item CreateItem(string title, ItemType type)
    {
        var item = ScriptableObject.CreateInstance<Item>();
        item.name = item.title = title;
        item.itemType = type;
        item.pickupSound = new AudioClip { name = "pickup" };
        item.spriteGround = new Sprite { name = title + "_ground" };
        item.spriteUI = new Sprite { name = title + "_ui" };
        return item;
    }

    /// <summary>
    /// Makes a named child of parent. The parent is set before the position, so (x, y) is local and
    /// z is always 0. For example, Child(player, "DropPosition", 0, -0.5f) stays half a unit below
    /// the player wherever the player moves.
    /// </summary>
    public static GameObject Child(GameObject parent, string name, float x = 0, float y = 0)
    {
        var child = new GameObject(name);
        child.transform.SetParent(parent.transform);
        child.transform.localPosition = new Vector3(x, y);
        return child;
    }

    /// <summary>Gives an interactable its prompt: a hint object holding the prompt's text.</summary>
    public static Interactable Prompt(Component acting)
    {
        // The result is used without a null check, so the acting component's object must already
        // carry an Interactable.
        var interactable = acting.GetComponent<Interactable>();
        interactable.actingComponent = acting;
        // The hint sits one unit above the acting object. Its TextMesh is what Program.Report
        // shows as the prompt while the player aims at the object.
        interactable.hint = Child(acting.gameObject, "Hint", 0, 1);
        interactable.textMesh = interactable.hint.AddComponent<TextMesh>();
        return interactable;
    }

    /// <summary>Sets a private serialized field, as the inspector does.</summary>
    public static void SetField(object target, string field, object value) =>
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(target, value);

    /// <summary>
    /// Builds a fade to the named scene with the given build index; buildIndex must agree with the
    /// scene order set in Setup. The colour and time repeat the defaults of SceneTransitionInfo.
    /// </summary>
    public static SceneTransitionInfo FadeTo(string scene, int buildIndex, Vector2 position, GameState.State state) => new SceneTransitionInfo
    {
        type = SceneTransitionType.FadeTo,
        sceneForBuild = new SceneInfo { name = scene, buildIndex = buildIndex },
        newPlayerPosition = position,
        fadeToColor = Color.black,
        fadeToTime = 1,
        fadeToState = state,
    };

    static void BuildMainMenu()
    {
        new GameObject("GameInitializer").AddComponent<GameInitializer>();
        var menu = new GameObject("Menu");
        var list = menu.AddComponent<MenuList>();
        var actions = menu.AddComponent<MainMenuActions>();
        // New Game goes to Room (build index 2), puts the player at the origin and sets the state
        // to Playing.
        actions.newGameTransition = FadeTo("Room", 2, Vector2.zero, GameState.State.Playing);
        // The array order is the order the menu lists and Report prints: New Game first, then
        // Exit.
        list.items = new[] { MenuItem(list, "New Game", actions.NewGame), MenuItem(list, "Exit", actions.ExitGame) };
    }

    public static MenuListItem MenuItem(MenuList list, string label, UnityEngine.Events.UnityAction action)
    {
        // The Text read below is not added here, so it has to come with MenuListItem. The label
        // becomes both the child's name and that text.
        var item = Child(list.gameObject, label).AddComponent<MenuListItem>();
        item.GetComponent<Text>().text = label;
        item.menuList = list;
        item.action.AddListener(action);
        return item;
    }

    static void BuildStatic()
    {
        var ui = new GameObject("UI");
        // The Player tag is how Program.Report finds the player after each scene change.
        var player = new GameObject("Player") { tag = "Player" };
        player.AddComponent<Rigidbody2D>();
        player.AddComponent<BoxCollider2D>().size = new Vector2(0.8f, 0.8f);
        var movement = player.AddComponent<PlayerMovement>();
        movement.rigidbody = player.GetComponent<Rigidbody2D>();
        // The reach is a trigger circle of radius 1 on a child object, so it senses without
        // pushing anything. This is also why Report finds the Interactor through
        // GetComponentInChildren.
        var reach = Child(player, "Interactor").AddComponent<CircleCollider2D>();
        reach.isTrigger = true;
        reach.radius = 1;
        var interactor = reach.gameObject.AddComponent<Interactor>();
        interactor.interactorCollider = reach;
        interactor.player = player;
        var collector = player.AddComponent<Collector>();
        collector.playerTransform = player.transform;
        collector.itemContainer = ItemContainer;
        // The drop point is a child half a unit below the player, so it follows the player.
        collector.dropPosition = Child(player, "DropPosition", 0, -0.5f).transform;
        collector.inventoryImage = Child(ui, "Inventory").AddComponent<Image>();
        player.AddComponent<Footsteps>().footStepSounds = new[] { new AudioClip { name = "step" } };
        player.AddComponent<Animator>();
        // The player starts at (4, 4).
        player.transform.position = new Vector3(4, 4);

        var camera = new GameObject("Main Camera") { tag = "MainCamera" };
        // A z of -10 puts the camera in front of the 2D objects at z 0.
        camera.transform.position = new Vector3(0, 1, -10);
        camera.AddComponent<Camera>();
        camera.AddComponent<CameraFollow>().target = player.transform;
        var lighting = camera.AddComponent<PostProcessLighting>();
        lighting.lightingShader = Shader.Find("Lighting");
        lighting.currentSettings = ScriptableObject.CreateInstance<AmbienceSettings>();
        // LightTextureCreator is not added by name here, so it must already be on the camera when
        // this line runs. Its private field shader is set through reflection with SetField.
        SetField(camera.GetComponent<LightTextureCreator>(), "shader", new ComputeShader());

        var monologue = new GameObject("Monologue").AddComponent<Monologue>();
        monologue.ui = Child(ui, "MonologueUI");
        monologue.textUI = monologue.ui.AddComponent<Text>();
        // The monologue UI starts hidden; Report prints the monologue text only while this object
        // is active.
        monologue.ui.SetActive(false);

        var dialogue = new GameObject("Dialogue");
        var system = dialogue.AddComponent<DialogSystem>();
        system.dialogCanvas = Child(ui, "DialogCanvas");
        system.dialogText = Child(system.dialogCanvas, "Text").AddComponent<Text>();
        system.textScrollRect = system.dialogText.gameObject.AddComponent<ScrollRect>();
        system.dialogName = Child(system.dialogCanvas, "Name").AddComponent<Text>();
        system.dialogOptionTransform = Child(system.dialogCanvas, "Options").AddComponent<RectTransform>();
        system.dialogOptionPrefab = DialogOptionPrefab;
        system.waitForInputImage = Child(system.dialogCanvas, "Continue").AddComponent<Image>();
        // The whole canvas starts hidden, and with it the name, text, options and avatar under it.
        // Report shows the dialogue line only while the canvas is active.
        system.dialogCanvas.SetActive(false);
        var runner = dialogue.AddComponent<DialogueRunner>();
        // DialogSystem serves as the runner's UI, and NPCDialogSystem below is given both of them.
        runner.dialogueUI = system;
        runner.variableStorage = dialogue.AddComponent<VariableStorage>();
        var npcSystem = dialogue.AddComponent<NPCDialogSystem>();
        npcSystem.dialogueRunner = runner;
        npcSystem.dialogSystem = system;
        npcSystem.dialogAvatar = Child(system.dialogCanvas, "Avatar").AddComponent<Image>();
        // The avatar name is the same Text as the dialogue name, not a second one.
        npcSystem.dialogAvatarName = system.dialogName;

        new GameObject("Resetter").AddComponent<Resetter>().transitionInfo = FadeTo("", 0, Vector2.zero, GameState.State.Playing);
        // The AudioSource is added with the object, before SoundManager is added.
        new GameObject("SoundManager", typeof(AudioSource)).AddComponent<SoundManager>();
        var menu = new GameObject("IngameMenu").AddComponent<IngameMenuActions>();
        menu.IngameMenuUI = Child(ui, "IngameMenuUI");
        var list = menu.IngameMenuUI.AddComponent<MenuList>();
        // The array order is the menu order: Resume, Save, Main Menu.
        list.items = new[] { MenuItem(list, "Resume", menu.Resume), MenuItem(list, "Save", menu.SaveGame), MenuItem(list, "Main Menu", menu.GoToMainMenu) };
        menu.IngameMenuUI.SetActive(false);
    }

    static void BuildRoom()
    {
        // MainAreaState gets the same template item object as the player's Collector.
        new GameObject("AreaState").AddComponent<MainAreaState>().itemContainer = ItemContainer;

        // The key lies at (3, 0), the door at (6, 0) and the stranger at (6, 3).
        var key = new GameObject("Key");
        key.transform.position = new Vector3(3, 0);
        // Built like the template in Setup: a Collectable given its prompt, then the shared Key
        // item.
        Prompt(key.AddComponent<Collectable>());
        key.GetComponent<Collectable>().item = Key;

        var door = new GameObject("Door");
        door.transform.position = new Vector3(6, 0);
        var doorScript = door.AddComponent<Door>();
        doorScript.initialState = DoorState.Locked;
        Prompt(doorScript);

        var npc = new GameObject("Npc");
        npc.transform.position = new Vector3(6, 3);
        var dialog = npc.AddComponent<NPCDialog>();
        dialog.npcName = "Stranger";
        dialog.dialogState = ScriptableObject.CreateInstance<DialogState>();
        // The script is read from npc.yarn beside the program each time Room is built. If the file
        // is missing, File.ReadAllText throws at this point and the rest of BuildRoom does not
        // run.
        dialog.dialogState.yarnScript = new TextAsset(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "npc.yarn"))) { name = "npc" };
        Prompt(dialog);
    }
}
