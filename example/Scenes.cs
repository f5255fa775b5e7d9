/*
 * Hands the host two scene builders, the main menu at build index 0 and a level at index 1. Each
 * builder makes GameObjects through Make and gives them colliders, bodies, tags and layers through
 * the small helpers at the end. Fields are filled by direct assignment, or by field name through
 * Set, and buttons are tied to game methods with onClick listeners. Objects are created before
 * anything refers to them, so each builder adds its button listeners last.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// The game's two scenes, made in code as Unity would load them from its scene files: build index 0
/// the main menu, 1 a level. Art is left out: sprites and sound clips are blank placeholders with
/// names.
/// </summary>
public static class Scenes
{
    public static void Register()
    {
        // Program calls Register before Host.Start(0), so index 0, the menu, is the first scene
        // requested; the builders are passed as method groups, not called here.
        Host.RegisterScene(0, MainMenu);
        Host.RegisterScene(1, Level);
    }

    /// <summary>
    /// The menu screen with its buttons, the level select screen, the intro comic, the loading
    /// screen and the settings that Clear Data resets.
    /// </summary>
    public static void MainMenu()
    {
        // Made first so that the level buttons' lambdas below can capture mainMenu.
        MainMenuUI mainMenu = Make("MainMenu", 0f, 0f).AddComponent<MainMenuUI>();

        GameObject menuScreen = Make("Menu Screen", 0f, 0f);
        Button firstTimeStart = MakeButton("Button - First Time Start", menuScreen);
        // Starts inactive, so as built the menu screen has only Start, Exit and Clear Data
        // showing.
        firstTimeStart.gameObject.SetActive(false);
        Button start = MakeButton("Button - Start", menuScreen);
        Button exit = MakeButton("Button - Exit", menuScreen);
        Button clearData = MakeButton("Button - Clear Data", menuScreen);

        GameObject levelSelectScreen = Make("Level Select Screen", 0f, 0f);
        LevelSelectUI levelSelect = levelSelectScreen.AddComponent<LevelSelectUI>();
        Button[] levelButtons = new Button[4];
        for (int i = 0; i < 4; i++)
        {
            // A fresh copy per pass: the for variable i is a single variable across iterations, so
            // lambdas capturing it would all see 4 after the loop, while level gives button 1
            // LoadScene(1) through button 4 LoadScene(4).
            int level = i + 1;
            levelButtons[i] = MakeButton("Button - Level " + level, levelSelectScreen);
            levelButtons[i].onClick.AddListener(() => mainMenu.LoadScene(level));
            foreach (string part in new[] { "Highlight", "HighlightText", "Lights" })
            {
                Image image = MakeImage("Level " + level + " " + part, levelSelectScreen);
                image.enabled = false;
                // The field name is built from the parts; for level 2 and "HighlightText" the
                // image goes into level2HighlightText.
                Set(levelSelect, "level" + level + part, image);
            }
        }
        // LevelSelectUI gets the buttons' GameObjects, while MainMenuUI gets the Button array
        // itself.
        Set(levelSelect, "levelButtons", System.Array.ConvertAll(levelButtons, b => b.gameObject));
        // Hidden until the Start listener below hides the menu screen and shows this one.
        levelSelectScreen.SetActive(false);

        GameObject loadingScreen = Make("Loading Screen", 0f, 0f);
        mainMenu.loadingScreen = loadingScreen;
        mainMenu.LoadingBarFill = MakeImage("Loading Bar Fill", loadingScreen);
        // An empty bar; Program's show reports a fill amount only while it is below 1.
        mainMenu.LoadingBarFill.fillAmount = 0f;
        loadingScreen.SetActive(false);

        mainMenu.menuScreen = menuScreen;
        mainMenu.levelSelectScreen = levelSelectScreen;
        Set(mainMenu, "firstTimeStartButton", firstTimeStart);
        Set(mainMenu, "startButton", start);
        Set(mainMenu, "exitButton", exit);
        Set(mainMenu, "levelButtons", levelButtons);

        GameObject introPanel = Make("Intro Panel", 0f, 0f);
        PanelAdvancer intro = introPanel.AddComponent<PanelAdvancer>();
        for (int i = 1; i <= 3; i++)
        {
            Image picture = MakeImage("Intro Picture " + i, introPanel);
            // All three pictures start inactive.
            picture.gameObject.SetActive(false);
            Set(intro, "image" + i, picture);
        }
        MakeButton("Button - Next", introPanel).onClick.AddListener(intro.OnButtonPushed);
        Set(intro, "bt", firstTimeStart);
        Set(intro, "bt2", start);
        Set(intro, "parentPanel", introPanel);
        Set(intro, "levelSelectPanel", levelSelectScreen);
        // Stays hidden until First Time Start's listener activates it.
        introPanel.SetActive(false);

        ClearPlayerPrefs settings = Make("Settings", 0f, 0f).AddComponent<ClearPlayerPrefs>();
        foreach (string slider in new[] { "Master", "Music", "SFX" })
        {
            Slider volume = Make(slider + " Volume", 0f, 0f, settings.transform).AddComponent<Slider>();
            volume.value = 0.5f;
            // The field name comes from the lowercased label, so "SFX" fills sfxSlider and
            // "Master" fills masterSlider.
            Set(settings, slider.ToLowerInvariant() + "Slider", volume);
        }

        firstTimeStart.onClick.AddListener(() => introPanel.SetActive(true));
        start.onClick.AddListener(() =>
        {
            menuScreen.SetActive(false);
            levelSelectScreen.SetActive(true);
        });
        exit.onClick.AddListener(mainMenu.ExitButtonPressed);
        clearData.onClick.AddListener(settings.ClearPrefs);
    }

    /// <summary>
    /// One walk from left to right: the start checkpoint, the minion with a crate to lift, a crate to
    /// push onto a pressure plate and its platform, a free platform over a light box, a light cone, a
    /// raised lever and the wide light it puts out, a ledge, spikes, a checkpoint that calls the
    /// minion, and a balance scale over a pit. The floor's top is at y = 0.
    /// </summary>
    public static void Level()
    {
        // Floor spans x -4 to 71 and y -4 to 0, so its top is y = 0; the pit floor spans x 71 to
        // 75 with its top at y -3; the floor after the pit spans x 75 to 85; the walls close x -4
        // to -3 and 85 to 86; the ledge spans x 49 to 53 and stands on the floor from y 0 to 2.5.
        Ground("Floor", 33.5f, -2f, 75f, 4f);
        Ground("Pit Floor", 73f, -3.5f, 4f, 1f);
        Ground("Floor After Pit", 80f, -2f, 10f, 4f);
        Ground("Left Wall", -3.5f, 4f, 1f, 8f);
        Ground("Right Wall", 85.5f, 4f, 1f, 8f);
        Ground("Ledge", 51f, 1.25f, 4f, 2.5f);

        GameObject camera = Make("Main Camera", 0f, 0.6f);
        // Make puts z at 0, so the depth is set afterwards; CameraFollow keeps the camera's own z.
        camera.transform.position = new Vector3(0f, 0.6f, -10f);
        CameraFollow cameraFollow = camera.AddComponent<CameraFollow>();

        // Program's "stick 50" places the pointer 50 right of x 150, which Joystick's radius of
        // 100 turns into thrust 0.5; "stick 250" clamps to 1.
        Joystick joystick = Make("Joystick", 150f, 150f).AddComponent<Joystick>();
        // One mask array is shared by the player and the minion.
        LayerMask[] groundLayer = { LayerMask.GetMask("Ground") };

        GameObject gameManager = Make("GameManager", 0f, 0f);
        gameManager.tag = "GameManager";

        // Placed at x -50, beyond the left wall, and handed to the player as openCoffinPrefab.
        GameObject openCoffin = Make("Open Coffin", -50f, 0f);
        openCoffin.AddComponent<SpriteRenderer>().sprite = new Sprite { name = "OpenCoffin" };

        // At y 0.6 the 1.2-tall box rests its bottom on the floor's top; GroundCheck at -0.6 sits
        // at the feet, and the front and back checks at ±0.5 lie just outside the 0.8-wide box.
        GameObject vampire = Make("MainCharacter", 0f, 0.6f);
        vampire.tag = "Character";
        vampire.layer = LayerMask.NameToLayer("Character");
        Body(vampire, 14f, RigidbodyConstraints2D.FreezeRotation);
        Box(vampire, 0.8f, 1.2f);
        vampire.AddComponent<Animator>();
        vampire.AddComponent<Image>().sprite = new Sprite { name = "Vampire Ability" };
        Respawn respawn = vampire.AddComponent<Respawn>();
        // Respawn is given the GameManager object now; its components are added further down.
        Set(respawn, "checkpointManager", gameManager);
        PlayerController player = vampire.AddComponent<PlayerController>();
        player.jsMovement = joystick;
        player.groundCheck = Make("GroundCheck", 0f, -0.6f, vampire.transform).transform;
        player.frontCheck = Make("FrontCheck", 0.5f, 0f, vampire.transform).transform;
        player.backCheck = Make("BackCheck", -0.5f, 0f, vampire.transform).transform;
        player.groundLayer = groundLayer;
        player.openCoffinPrefab = openCoffin;
        // The event is created here so the listener can be added to it.
        player.OnPlayerDeath = new UnityEvent();
        player.OnPlayerDeath.AddListener(respawn.RespawnCharacter);
        Indicator(vampire, 1f);

        // At y 0.5 the 1-unit crate rests on the floor.
        Crate("Crate A", 13f, 0.5f);

        GameObject minionObject = Make("Minion", 8f, 0.62f);
        minionObject.layer = LayerMask.NameToLayer("FatMinion");
        // Children made after this are scaled by 0.4: GroundCheck's local -1.55 lands 0.62 below
        // the centre, at y 0, HoldingBoxCenterPos 1.24 above it, and DropBoxCenterPos 1.04 to the
        // right at y 0.5, the height of a crate's centre.
        minionObject.transform.localScale = new Vector3(0.4f, 0.4f, 1f);
        Body(minionObject, 14f, RigidbodyConstraints2D.FreezeRotation);
        Box(minionObject, 2f, 3.1f);
        // A second, wider box that only triggers.
        Box(minionObject, 4f, 3.1f, true);
        minionObject.AddComponent<Animator>();
        minionObject.AddComponent<Image>().sprite = new Sprite { name = "Minion Ability" };
        // Twice each crate's weight of 1.
        minionObject.AddComponent<CommonObjectSettings>().weightOfThisObject = 2f;
        MinionController minion = minionObject.AddComponent<MinionController>();
        minion.jsMovement = joystick;
        minion.groundCheck = Make("GroundCheck", 0f, -1.55f, minionObject.transform).transform;
        minion.holdingBoxCenterPos = Make("HoldingBoxCenterPos", 0f, 3.1f, minionObject.transform).transform;
        minion.dropBoxCenterPos = Make("DropBoxCenterPos", 2.6f, -0.3f, minionObject.transform).transform;
        minion.groundLayer = groundLayer;
        minion.OnMinionDeath = new UnityEvent();
        minion.OnMinionDeath.AddListener(minion.StopAllMovement);
        Indicator(minionObject, 2.5f);

        Crate("Crate B", 10f, 0.5f);

        // The plate spans y 0 to 0.2; its LoweredPosition at local -0.1 sits at y 0, the floor's
        // top.
        GameObject plate = Make("Pressure Plate", 16f, 0.1f);
        Box(plate, 1.5f, 0.2f, true);
        plate.AddComponent<SpriteRenderer>().color = Color.black;
        PressurePlate pressurePlate = plate.AddComponent<PressurePlate>();
        Set(pressurePlate, "loweredPosition", Make("LoweredPosition", 0f, -0.1f, plate.transform).transform);
        // Passing true makes this platform move horizontally; the free platform below passes false
        // and moves vertically.
        MovingPlatform platePlatform = Platform("Plate Platform", 20f, 2.5f, true);
        platePlatform.moveDistanceHalf = 2f;
        Set(platePlatform, "isAffectedByPlate", true);
        UnityEvent plateEvent = new UnityEvent();
        plateEvent.AddListener(platePlatform.OnPressurePlateActivatedOrDeactivated);
        // The plate's event calls the platform's handler, its only listener here.
        Set(pressurePlate, "OnPressurePlateInteraction", plateEvent);

        MovingPlatform freePlatform = Platform("Free Platform", 26f, 2.5f, false);
        freePlatform.moveSpeed = 0.2f;
        // The platform's 0.2-tall box tops out at y 2.6, where this crate's bottom rests.
        Crate("Crate D", 26f, 3.1f);
        GameObject lightBox = Make("Light Box", 26f, 0.9f);
        // The trigger spans y 0 to 1.8, below the platform's underside at 2.4.
        Box(lightBox, 4f, 1.8f, true);
        lightBox.AddComponent<LightHazardBox>();

        // Offsets and angles are mirror pairs, left the negative of right.
        LightHazardCone cone = Make("Light Cone", 34f, 6f).AddComponent<LightHazardCone>();
        Set(cone, "leftTrapezoidRayPositionOffset", new Vector2(-0.5f, 0f));
        Set(cone, "rightTrapezoidRayPositionOffset", new Vector2(0.5f, 0f));
        Set(cone, "centerRightRotAngle", 10f);
        Set(cone, "centerLeftRotAngle", -10f);
        Set(cone, "endRightRotAngle", 12f);
        Set(cone, "endLeftRotAngle", -12f);
        Set(cone, "endDiagonalRightToLeftAngle", -6f);
        Set(cone, "endDiagonalLeftToRightAngle", 6f);

        GameObject wideLight = Make("Wide Light", 44f, 6f);
        LightHazardConeWide wide = wideLight.AddComponent<LightHazardConeWide>();
        Set(wide, "leftTrapezoidRayPositionOffset", new Vector2(-1f, 0f));
        Set(wide, "rightTrapezoidRayPositionOffset", new Vector2(1f, 0f));
        string[] sides = { "Right", "Left" };
        foreach (string side in sides)
        {
            float sign = side == "Right" ? 1f : -1f;
            Set(wide, "center" + side + "RotAngleA", 8f * sign);
            Set(wide, "center" + side + "RotAngleB", 16f * sign);
            // For "Right" the A, B and C angles are 8, 16 and 24, and for "Left" -8, -16 and -24.
            Set(wide, "center" + side + "RotAngleC", 24f * sign);
        }
        Set(wide, "leftEndRotAngleEnd", -20f);
        Set(wide, "leftEndRotAngleLeftToRightDiagonal", 10f);
        Set(wide, "rightEndRotAngleEnd", 20f);
        Set(wide, "rightEndRotAngleRightToLeftDiagonal", -10f);
        // Hangs 0.5 above the wide light it is attached to.
        GameObject chandelier = Make("Chandelier", 44f, 6.5f);
        chandelier.AddComponent<Animator>();
        wide.chandelierForThisLight = chandelier;

        GameObject leverObject = Make("Lever", 38f, 2.2f);
        Box(leverObject, 0.6f, 0.6f, true);
        leverObject.AddComponent<SpriteRenderer>().sprite = new Sprite { name = "LeverOff" };
        Lever lever = leverObject.AddComponent<Lever>();
        Set(lever, "lightToDisable", wideLight);
        // The lever is given the Wide Light object and the LeverOn sprite; its renderer starts
        // with LeverOff.
        Set(lever, "leverActivated", new Sprite { name = "LeverOn" });

        GameObject spikes = Make("Spikes", 64f, 0.2f);
        spikes.layer = LayerMask.NameToLayer("SpikeHazard");
        // Spans x 63 to 65 and stands 0.4 high on the floor.
        Box(spikes, 2f, 0.4f, true);
        spikes.AddComponent<SpikeHazard>();

        GameObject firstCheckpoint = Checkpoint("Checkpoint 1", 0f);
        GameObject secondCheckpoint = Checkpoint("Checkpoint 2", 68f);
        Checkpoint callsMinion = secondCheckpoint.GetComponent<Checkpoint>();
        Set(callsMinion, "doesMinionTeleport", true);
        // Added to this checkpoint's (68, 0.6), the offset gives (66.5, 0.62), the height at which
        // the minion starts.
        Set(callsMinion, "minionTeleportOffset", new Vector2(-1.5f, 0.02f));
        Set(callsMinion, "minionToTeleport", minionObject);

        // The plates hang 1.25 below, at y -0.1, so their 0.2-tall tops meet the floor at y 0,
        // over x 72 and 74 inside the pit.
        BalanceScale(73f, 1.15f);

        CharacterSwap characterSwap = gameManager.AddComponent<CharacterSwap>();
        characterSwap.possibleCharacters = new List<Transform> { vampire.transform, minionObject.transform };
        characterSwap.camFollow = cameraFollow;
        LockInputOnPause lockInput = gameManager.AddComponent<LockInputOnPause>();
        Set(lockInput, "player", player);
        Set(lockInput, "minion", minion);
        Set(lockInput, "charSwap", characterSwap);
        // Added before SFXManager: AddComponent wakes a behaviour at once when not building, and
        // SFXManager's Awake looks up the AudioSource.
        gameManager.AddComponent<AudioSource>();
        SFXManager sfx = gameManager.AddComponent<SFXManager>();
        string[] clips = { "checkpointfire", "lever", "bite", "liftcrate", "jump", "dash", "fail" };
        // SFXManager.Play matches these names against the one it is asked for and logs a warning
        // when none match.
        Set(sfx, "clips", System.Array.ConvertAll(clips, c => new AudioClip { name = c }));
        // The list keeps the order of the walk, the start checkpoint first.
        gameManager.AddComponent<CheckpointManager>().checkPoints = new List<GameObject> { firstCheckpoint, secondCheckpoint };

        LevelUI levelUI = Make("LevelUI", 0f, 0f).AddComponent<LevelUI>();
        levelUI.loadingScreen = Make("Loading Screen", 0f, 0f);
        levelUI.LoadingBarFill = MakeImage("Loading Bar Fill", levelUI.loadingScreen);
        levelUI.loadingScreen.SetActive(false);

        // One Jump button calls both controllers' jump handlers.
        MakeButton("Button - Jump", null).onClick.AddListener(() =>
        {
            player.ButtonClickJump();
            minion.ButtonClickJump();
        });
        MakeButton("Button - Dash", null).onClick.AddListener(player.ButtonClickBatDash);
        Button ability = MakeButton("Button - Ability", null);
        // Only the Ability button gets an Image, so show can report its sprite and its fill while
        // below 1.
        ability.gameObject.AddComponent<Image>();
        ability.onClick.AddListener(minion.ButtonClickAbility);
        MakeButton("Button - Swap", null).onClick.AddListener(characterSwap.ButtonClickSwap);
        MakeButton("Button - Pause", null).onClick.AddListener(lockInput.PauseMenuActivated);
        MakeButton("Button - Resume", null).onClick.AddListener(lockInput.PauseMenuDeactivated);
        MakeButton("Button - Menu", null).onClick.AddListener(levelUI.ReturnToMainMenu);
    }

    /// <summary>
    /// A bar with two pulleys, and two plates that hang from it over the pit, their tops level with
    /// the floor; each plate weighs what lies on it and has a check beneath it.
    /// </summary>
    private static void BalanceScale(float x, float y)
    {
        GameObject scaleObject = Make("Scale", x, y);
        scaleObject.AddComponent<LineRenderer>();
        Scale scale = scaleObject.AddComponent<Scale>();
        GameObject pulley = Make("Pulley", 0f, 0f, scaleObject.transform);
        ScalePlate[] plates = new ScalePlate[2];
        string[] sides = { "Left", "Right" };
        for (int i = 0; i < 2; i++)
        {
            float sign = i == 0 ? -1f : 1f;
            // Named PulleyLeft and PulleyRight, the names the Find calls below look up; renaming
            // either makes that Find return null.
            GameObject pulleySide = Make("Pulley" + sides[i], sign, 0f, pulley.transform);
            pulleySide.AddComponent<LineRenderer>();
            Make("LineRenderStartHorizontal", 0f, 0f, pulleySide.transform);
            Make("LineRenderStartVertical", 0f, 0f, pulleySide.transform);

            GameObject plateObject = Make("ScalePlate" + sides[i], sign, -1.25f, scaleObject.transform);
            Box(plateObject, 1.6f, 0.2f);
            // Offset 1.1 with height 2 puts the trigger from the plate's top, 0.1 above its
            // centre, up to 2.1, over whatever lies on it.
            Box(plateObject, 1.6f, 2f, true).offset = new Vector2(0f, 1.1f);
            plates[i] = plateObject.AddComponent<ScalePlate>();
            Make("LineRenderEndVertical", 0f, 0.1f, plateObject.transform);
            GameObject bottomCheck = Make("BottomCheck", 0f, -0.3f, plateObject.transform);
            // Spans local y -0.45 to -0.15, just beneath the plate's bottom at -0.1.
            Box(bottomCheck, 1.4f, 0.3f, true);
            bottomCheck.AddComponent<ScalePlateBottomCheck>().scalePlate = plates[i];
        }
        // Each plate refers to the other, so both links are set only after the loop has made both.
        plates[0].otherScalePlate = plates[1].transform;
        plates[1].otherScalePlate = plates[0].transform;
        scale.leftScalePlate = plates[0].transform;
        scale.rightScalePlate = plates[1].transform;
        scale.pulleyLeft = pulley.transform.Find("PulleyLeft");
        scale.pulleyRight = pulley.transform.Find("PulleyRight");
    }

    private static GameObject Checkpoint(string name, float x)
    {
        // At y 0.6 the 1.2-tall trigger stands on the floor.
        GameObject checkpoint = Make(name, x, 0.6f);
        checkpoint.tag = "Respawn";
        Box(checkpoint, 1f, 1.2f, true);
        checkpoint.AddComponent<Animator>();
        checkpoint.AddComponent<Checkpoint>();
        return checkpoint;
    }

    private static MovingPlatform Platform(string name, float x, float y, bool movesHorizontally)
    {
        GameObject platform = Make(name, x, y);
        platform.tag = "MovingPlatform";
        platform.layer = LayerMask.NameToLayer("MovingPlatform");
        // Kinematic, so gravity and collisions do not move it.
        platform.AddComponent<Rigidbody2D>().isKinematic = true;
        Box(platform, 3f, 0.2f);
        // The trigger is twice the solid box's height, reaching 0.1 above and below it.
        Box(platform, 3f, 0.4f, true);
        MovingPlatform moving = platform.AddComponent<MovingPlatform>();
        moving.movesHorizontally = movesHorizontally;
        // Exactly one of the two axes is set.
        moving.movesVertically = !movesHorizontally;
        return moving;
    }

    private static void Crate(string name, float x, float y)
    {
        GameObject crate = Make(name, x, y);
        crate.tag = "MoveableBox";
        crate.layer = LayerMask.NameToLayer("BoxBeforeLifted");
        // Only vertical motion and falling are left to physics.
        Body(crate, 5f, RigidbodyConstraints2D.FreezePositionX | RigidbodyConstraints2D.FreezeRotation);
        Box(crate, 1f, 1f);
        crate.AddComponent<SpriteRenderer>().sprite = new Sprite { name = "Crate" };
        crate.AddComponent<CommonObjectSettings>().weightOfThisObject = 1f;
        crate.AddComponent<MoveableBox>();
    }

    private static void Ground(string name, float x, float y, float width, float height)
    {
        GameObject ground = Make(name, x, y);
        ground.layer = LayerMask.NameToLayer("Ground");
        // A collider with no body, so it does not move.
        Box(ground, width, height);
    }

    private static void Indicator(GameObject character, float height)
    {
        // Height is local: the minion's 2.5 times its 0.4 scale puts its indicator 1 above its
        // centre, as the vampire's 1 does.
        GameObject indicator = Make("SelectionIndicator", 0f, height, character.transform);
        indicator.AddComponent<SpriteRenderer>();
        indicator.AddComponent<SelectionIndicator>();
    }

    private static void Body(GameObject o, float mass, RigidbodyConstraints2D constraints)
    {
        Rigidbody2D body = o.AddComponent<Rigidbody2D>();
        body.mass = mass;
        // Every body made here falls at six times the normal gravity.
        body.gravityScale = 6f;
        body.constraints = constraints;
    }

    private static BoxCollider2D Box(GameObject o, float width, float height, bool isTrigger = false)
    {
        BoxCollider2D box = o.AddComponent<BoxCollider2D>();
        box.size = new Vector2(width, height);
        box.isTrigger = isTrigger;
        // Returned so a caller can set more, as the scale plate's offset.
        return box;
    }

    private static Button MakeButton(string name, GameObject parent)
    {
        // A null parent leaves the button at the root.
        return Make(name, 0f, 0f, parent == null ? null : parent.transform).AddComponent<Button>();
    }

    private static Image MakeImage(string name, GameObject parent)
    {
        // The parent is required; a null parent throws on parent.transform.
        return Make(name, 0f, 0f, parent.transform).AddComponent<Image>();
    }

    private static GameObject Make(string name, float x, float y, Transform parent = null)
    {
        GameObject o = new GameObject(name);
        // Parenting comes before the position, so x and y are local, scaled by the parent's lossy
        // scale.
        o.transform.SetParent(parent);
        o.transform.localPosition = new Vector3(x, y, 0f);
        return o;
    }

    private static void Set(object target, string field, object value)
    {
        Host.SetField(target, field, value);
    }
}
