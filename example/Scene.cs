using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds the game's main scene in code, as Unity would load it: one object per manager, board
/// and controller, their serialized fields given blank placeholder objects (named after the field),
/// named children where the game looks them up, and templates where it instantiates prefabs.
/// Shows what is on screen.
/// </summary>
public static class Scene
{
    /// <summary>
    /// Parent for templates that the game clones. It is set inactive on its own object, so it stays
    /// inactive after the root is switched on, and components under it never run Awake. Fill also
    /// checks this parent to skip the Brick template.
    /// </summary>
    static Transform prefabs;

    /// <summary>Builds the scene inactive, then switches it on, so every Awake sees it whole and
    /// the plug-in manager ready, as on the device.</summary>
    public static void Build(BuildTypeManager.BuildTypePlatform platform = BuildTypeManager.BuildTypePlatform.googlePlay)
    {
        // The root stays inactive through the whole build. Unity runs no Awake for a component
        // added to an inactive object, so no script starts while its references are still empty.
        var root = new GameObject("Scene");
        root.SetActive(false);
        // The inactive flag goes on Prefabs itself and not just on the root. That keeps the
        // templates off when root.SetActive(true) runs at the end.
        prefabs = Make("Prefabs", root.transform).transform;
        prefabs.gameObject.SetActive(false);

        // Each type gets its own object named after it, holding only that component. The later
        // Get<T> calls find them there, for example Get<BoardManager> in BuildBoards, so this loop
        // has to come first.
        foreach (Type t in new[] { typeof(GameDataManager), typeof(GameManager), typeof(GameTimer), typeof(LevelManager), typeof(SceneLookManager),
            typeof(SoundManager), typeof(Settings), typeof(BuildTypeManager), typeof(GameColorManager), typeof(PluginsBinding), typeof(Shop),
            typeof(MissionsManager), typeof(ExponeaManager), typeof(EnergyManager), typeof(CoinsManager), typeof(DiamondsManager),
            typeof(LevelKeysManager), typeof(ReviveManager), typeof(TutorialManager), typeof(ParticlesManager), typeof(SceneDiamondsRewardManager),
            typeof(MaterialManager), typeof(GalmeLorFps), typeof(DebugExpectInput), typeof(BoardManager),
            typeof(CoinPickUp), typeof(JumpFx) })
            Make(t.Name, root.transform, t);
        // The object gets a MeshRenderer because it is built next to DimmerAnim.
        Make("DimmerAnim", root.transform, typeof(MeshRenderer), typeof(DimmerAnim));

        // The camera holds CameraMove, so Get<CameraMove> on the next lines finds this same
        // object.
        var camera = Make("Main Camera", root.transform, typeof(Camera), typeof(CameraMove));
        // The MainCamera tag is what Unity's Camera.main looks for.
        camera.tag = "MainCamera";
        camera.transform.position = new Vector3(-20, 30, -20);
        // The pitch of 39.5° matches the pitch of the camera keyframes set in BuildLevelTemplates.
        camera.transform.rotation = Quaternion.Euler(39.5f, 45f, 0f);
        Get<CameraMove>().cameraTrans = camera.transform;
        // This must be set before Fill runs. Placeholder hands this camera to every Camera-typed
        // field it finds empty.
        Get<CameraMove>().gameCamera = camera.GetComponent<Camera>();
        // A second camera with no tag and no other wiring.
        Make("ParticleCamera", root.transform, typeof(Camera));

        // The player object is a half-unit cube collider. The visible ball is its child, and the
        // fields below point at that child.
        var ball = Make("BallsParent", root.transform, typeof(PlayerMovingTowards), typeof(BoxCollider));
        ball.GetComponent<BoxCollider>().size = new Vector3(0.5f, 0.5f, 0.5f);
        var ballMesh = Make("Ball", ball.transform, typeof(MeshRenderer));
        Get<PlayerMovingTowards>().fixedObjectTrans = ballMesh.transform;
        Get<PlayerMovingTowards>().ballRenderer = ballMesh.GetComponent<MeshRenderer>();
        // Two checkpoint markers are made at the root, and each is given its own
        // PathCheckpointMarker component.
        Get<PlayerMovingTowards>().checkpointMarkers = new[] { Make("Checkpoint1", root.transform, typeof(PathCheckpointMarker)).GetComponent<PathCheckpointMarker>(),
            Make("Checkpoint2", root.transform, typeof(PathCheckpointMarker)).GetComponent<PathCheckpointMarker>() };
        Get<PlayerMovingTowards>().hiscoreMarker = Make("HiscoreMarker", root.transform, typeof(PathMarker)).GetComponent<PathMarker>();
        Get<PlayerMovingTowards>().hiscoreParticle = Make("HiscoreParticle", root.transform, typeof(HiscoreParticle)).GetComponent<HiscoreParticle>();
        // The true argument includes inactive objects, which is needed because the root is still
        // off. The loop reaches every PathMarker built so far, including HiscoreMarker.
        foreach (PathMarker marker in root.GetComponentsInChildren<PathMarker>(true))
        {
            // Each marker gets four Animation children and four TextMesh children, indexed 0 to 3
            // both in the arrays and in the child names.
            marker.anims = Enumerable.Range(0, 4).Select(i => Make("Anim" + i, marker.transform, typeof(Animation)).GetComponent<Animation>()).ToArray();
            marker.texts = Enumerable.Range(0, 4).Select(i => Make("Text" + i, marker.transform, typeof(TextMesh)).GetComponent<TextMesh>()).ToArray();
        }
        foreach (PathCheckpointMarker marker in root.GetComponentsInChildren<PathCheckpointMarker>(true))
        {
            // trans is set to the marker's own transform.
            marker.trans = marker.transform;
            // The curve is linear from (0,0) to (1,1), so it maps each input in [0,1] to itself.
            marker.scaleUpCurve = AnimationCurve.Linear(0, 0, 1, 1);
        }
        // This runs as a separate pass over the same PathMarker set that the loop at the top
        // filled.
        foreach (PathMarker marker in root.GetComponentsInChildren<PathMarker>(true))
            marker.trans = marker.transform;

        var settings = Get<Settings>();
        // The autoplayer is made inactive so its component does not start. Program.Main turns it
        // on only when the "autoplay" argument is given.
        settings.autoplayerObject = Make("Autoplayer", root.transform, typeof(AutoplayerObject));
        settings.autoplayerObject.SetActive(false);
        // This object is created but nothing is assigned to it.
        Make("DebugStartFrom", root.transform, typeof(DebugStartFrom));

        var soundManager = Get<SoundManager>();
        // One clip is made per name of the Sound enum. Enum.GetNames returns the names in order of
        // their values, so the array follows that order.
        soundManager.clips = Enum.GetNames(typeof(SoundManager.Sound)).Select(n => AudioClip.Create(n, 0.3f)).ToArray();
        // The object is made first so that Get<DiamondAnim> on the next line has one to find.
        Make("DiamondAnim", Get<ParticlesManager>().transform, typeof(MeshRenderer), typeof(DiamondAnim));
        Get<ParticlesManager>().firstDiamondAnim = Get<DiamondAnim>();
        Get<ParticlesManager>().firstParticlesText = Make("ParticlesText", Get<ParticlesManager>().transform, typeof(TextMesh), typeof(ParticlesText)).GetComponent<ParticlesText>();
        // Each SpriteType name gets an Image child of the same name under this object.
        var spriteAnim = Make("SpriteParticleAnim", Get<ParticlesManager>().transform, typeof(SpriteParticleAnim));
        foreach (string type in Enum.GetNames(typeof(SpriteParticleAnim.SpriteType)))
            Make(type, spriteAnim.transform, typeof(Image));
        Get<ParticlesManager>().firstSpriteParticleAnim = spriteAnim.GetComponent<SpriteParticleAnim>();
        // The pool holds four particle systems, named Particles0 to Particles3.
        Get<ParticlesManager>().particlesBuffer = Enumerable.Range(0, 4).Select(i => Make("Particles" + i, Get<ParticlesManager>().transform, typeof(ParticleSystem)).GetComponent<ParticleSystem>()).ToArray();
        // There is one target transform per SpriteType, in the enum's value order. The BoardTarget
        // set on the next line follows the same order.
        Get<ParticlesManager>().spriteAnimTargets = Enum.GetNames(typeof(SpriteParticleAnim.SpriteType)).Select(n => Make(n + "Target", root.transform).transform).ToArray();
        Get<ParticlesManager>().spriteAnimTarget_boardsWithoutTopBar = Enum.GetNames(typeof(SpriteParticleAnim.SpriteType)).Select(n => Make(n + "BoardTarget", root.transform).transform).ToArray();
        Get<ParticlesManager>().mainCamera = camera.GetComponent<Camera>();

        // The reward diamond's collider is a trigger, and its visible mesh is a child.
        var diamond = Make("DiamondOnPath", Get<SceneDiamondsRewardManager>().transform, typeof(BoxCollider), typeof(DiamondOnPath));
        diamond.GetComponent<BoxCollider>().isTrigger = true;
        Make("DiamondMesh", diamond.transform, typeof(MeshRenderer), typeof(Animation));
        Get<SceneDiamondsRewardManager>().diamond = diamond.GetComponent<DiamondOnPath>();

        var tutorial = Get<TutorialManager>();
        // Image is passed to Make, so it is attached when the GameObject is constructed.
        // GuiImageAnim is added afterwards, so it finds the Image already there.
        var message = Make("TutorialMessage", root.transform, typeof(Image), typeof(GuiImageAnim));
        Make("TutorialMessageTxt", message.transform, typeof(Text));
        tutorial.tutorialMessageAnim = message.GetComponent<GuiImageAnim>();
        // There is one tutorial step: on level2 at step 4, with the slowDown action and a white
        // popup.
        tutorial.tutorialInfo = new[] { new TutorialManager.TutorialInfo { description = "TapToTurn", onStep = 4, action = TutorialManager.TutorialInfo.Action.slowDown, popupColor = Color.white, levelID = LevelManager.LevelID.level2 } };
        // Protection runs on level2 from step 5 through step 7.
        tutorial.gameOverProtectionInfo = new[] { new TutorialManager.GameOverProtectionInfo { fromStep = 5, toStep = 7, levelID = LevelManager.LevelID.level2 } };

        // BuildLevelTemplates needs only the managers. BuildBoards has to finish before the next
        // line, which reads BoardManager.boards.
        BuildLevelTemplates(root.transform);
        BuildBoards(root.transform);
        // The message moves under the gameplay board once that board exists. Passing false keeps
        // its local position, rotation and scale.
        message.transform.SetParent(Get<BoardManager>().boards[(int)BoardManager.Board.gameplay].transform, false);
        tutorial.tutorialMessageAnim.disableObjectOnHide = true;

        // Fill starts at depth 0 on a copy taken now. Placeholder components that Fill creates are
        // not in this list; Placeholder fills those itself, one level deeper.
        foreach (Component c in root.GetComponentsInChildren<MonoBehaviour>(true).ToList())
            Fill(c, 0);

        // The platform is set on the last step before activation, so the Awake calls triggered by
        // SetActive(true) already see it.
        Get<BuildTypeManager>().buildTypePlatform = platform;
        PluginManager.MarkReady();
        // Switching the root on starts every script in the scene except those under Prefabs, which
        // stays inactive.
        root.SetActive(true);
    }

    /// <summary>Done after the first frame: the level cards get names to tap them by, and the
    /// scripts hear that the app runs in the foreground (OnApplicationPause(false)), as Unity
    /// tells them when the player starts.</summary>
    public static void AfterStart()
    {
        // The cards enumerated here are whatever sits under listParent after the first frame.
        // Build itself puts no cards there.
        var list = Get<LevelSelectBoardController>().listParent;
        int i = 0;
        // Only active cards are numbered, and the counter moves only on those. For example, with
        // children active, inactive, active, the first becomes LevelCard0 and the third
        // LevelCard1. CardButton and Tap look cards up by these names.
        foreach (Transform card in list)
            if (card.gameObject.activeSelf)
                card.gameObject.name = "LevelCard" + i++;
        // Every script receives OnApplicationPause(false) once here, before the first command is
        // read.
        Engine.Broadcast("OnApplicationPause", false);
    }

    static void BuildLevelTemplates(Transform root)
    {
        // The level template sits under Prefabs, so it stays inactive.
        // LevelManager.levelSceneTemplate points at it at the end of this method.
        var level = Make("LevelScene", prefabs, typeof(HardModeManager), typeof(FogColorController), typeof(CameraRotationControler));
        var bricks = Make("Bricks", level.transform);
        var scenery = Make("Scenery", level.transform);
        // The rock's material uses the named custom shader with its USE_COLOR keyword switched on.
        var rockMaterial = new Material(Shader.Find("Custom/Unlit Color"));
        rockMaterial.EnableKeyword("USE_COLOR");
        Make("Rock", scenery.transform, typeof(MeshRenderer), typeof(MeshFilter)).GetComponent<MeshRenderer>().sharedMaterial = rockMaterial;
        Make("Billboard", scenery.transform, typeof(LookAtCamera));
        // Solid gives the tree a gray Standard material and a three-vertex mesh.
        Solid("Tree", scenery.transform);
        // ConvertMesh goes on Scenery, the parent of Rock, Billboard and Tree.
        scenery.AddComponent<ConvertMesh>();
        var elements = Make("SceneElements", level.transform, typeof(MaterialChanger));
        // Solid adds the two listed components first, then MeshRenderer and MeshFilter.
        Solid("Fbx", elements.transform, typeof(SceneElementFbx), typeof(DisableOnInvivibleHelper));
        Make("Decoration", level.transform, typeof(DisableInHardMode), typeof(EnableChildrenOnStart));
        // SetField reaches non-public fields. If a field name is not found, GetField returns null
        // and the call throws NullReferenceException, so these strings must match the
        // HardModeManager field names exactly.
        SetField(level.GetComponent<HardModeManager>(), "bricksParent", bricks);
        SetField(level.GetComponent<HardModeManager>(), "sceneryParent", scenery);
        SetField(level.GetComponent<HardModeManager>(), "sceneElementsParent", elements);
        // A single fog change at step 5: fog from 20 to 120, a light violet color, speed 4.
        level.GetComponent<FogColorController>().changes = new[] { new FogColorController.FogChange { onStep = 5, fogStartDistance = 20, fogEndDistance = 120, color = new Color(0.8f, 0.6f, 0.9f), speed = 4 } };
        var keyframes = level.GetComponent<CameraRotationControler>();
        // The three arrays are 60 entries long. Only indexes 0, 1, 15 and 30 are set below, and
        // the rest keep false and zero values.
        keyframes.interpolateRotation = new bool[60];
        keyframes.eulerRotations = new Vector3[60];
        keyframes.cameraDistance = new float[60];
        foreach (int i in new[] { 0, 1, 15, 30 })
        {
            keyframes.interpolateRotation[i] = true;
            // The keyframes share a pitch of 39.5°. Index 15 has a yaw of 0; indexes 0, 1 and 30
            // have a yaw of -48.2°.
            keyframes.eulerRotations[i] = new Vector3(39.5f, i == 15 ? 0f : -48.2f, 0);
            keyframes.cameraDistance[i] = 42.5f;
        }
        var kraken = Make("Kraken", level.transform, typeof(Animation), typeof(KrakenCutScene));
        // The Kraken cut scene switches the player at brick 25.
        kraken.GetComponent<KrakenCutScene>().switchPlayerOnBrickID = 25;
        var coin = Make("Coin", level.transform, typeof(BoxCollider), typeof(Coin));
        coin.GetComponent<BoxCollider>().isTrigger = true;
        // This sets the world position. With the template's parents left at the origin, that is
        // also its place inside the level.
        coin.transform.position = new Vector3(0, 0.5f, 2);
        Get<LevelManager>().levelSceneTemplate = level;

        // The Brick template also sits under Prefabs. Fill skips Brick components there, and
        // IsPlaceholderType never makes a Brick as a placeholder.
        var brick = Make("Brick", prefabs, typeof(Brick));
        Make("Mesh", brick.transform, typeof(MeshRenderer), typeof(MeshFilter));
        Get<LevelManager>().brickTemplate = brick.GetComponent<Brick>();
    }

    static readonly Type[] boardControllers = new Type[20];

    static void BuildBoards(Transform root)
    {
        // The cast to RectTransform works because Make gives every object a RectTransform. The
        // canvas size is 1080×1920.
        var canvas = Make("Canvas", root, typeof(Canvas), typeof(CanvasScaler));
        ((RectTransform)canvas.transform).sizeDelta = new Vector2(1080, 1920);
        Get<ParticlesManager>().gameCanvas = canvas.GetComponent<Canvas>();
        var topBar = Make("TopBar", canvas.transform);
        // DiamondsTxt sits under the TopBar object on the canvas, not inside any board.
        Make("DiamondsTxt", topBar.transform, typeof(Text), typeof(DiamondsTextHandler));

        // Boards missing from this map get only a GuiBoard component.
        var controllers = new Dictionary<BoardManager.Board, Type>
        {
            { BoardManager.Board.level, typeof(LevelSelectBoardController) },
            { BoardManager.Board.gameplay, typeof(GameplayProgressController) },
            { BoardManager.Board.pause, typeof(PauseBoardController) },
            { BoardManager.Board.gameOver, typeof(GameOverBoard) },
            { BoardManager.Board.energyTutorial, typeof(EnergyTutorialController) },
            { BoardManager.Board.currencyShop, typeof(CurrencyShopController) },
            { BoardManager.Board.dailyBonus, typeof(DailyBonusController) },
            { BoardManager.Board.luckyBox, typeof(LuckyBoxManager) },
            { BoardManager.Board.newPlayerFreeGift, typeof(NewPlayerGiftControler) },
            { BoardManager.Board.wellcomeOffer, typeof(WellcomeOfferController) },
            { BoardManager.Board.about, typeof(AboutBoardController) },
            { BoardManager.Board.continueFromCheckpoint, typeof(ContinueFromCheckpointController) },
        };
        // Twenty boards, as the scene has them; those between waitingForIAP and
        // continueFromCheckpoint are blank.
        var boards = new GuiBoard[20];
        // The ints 0 to 19 are each cast to a Board value, and the array index equals that value.
        foreach (BoardManager.Board b in Enumerable.Range(0, boards.Length).Cast<BoardManager.Board>())
        {
            Type controller;
            var types = new List<Type> { typeof(GuiBoard) };
            if (controllers.TryGetValue(b, out controller)) types.Add(controller);
            // A board with a controller is named after the controller type. Any other board is
            // named after its enum value plus "Board"; for example, energy becomes "energyBoard".
            var board = Make(controller != null ? controller.Name : b + "Board", canvas.transform, types.ToArray());
            var content = Make("Content", board.transform);
            var guiBoard = board.GetComponent<GuiBoard>();
            guiBoard.content = content;
            // Controls sits inside Content. HasButton accepts a board's buttons only while this
            // Controls object is active.
            guiBoard.controls = Make("Controls", content.transform);
            // Only the level-select board and the gameplay board are shown without the dimmer.
            guiBoard.useDimmer = b != BoardManager.Board.level && b != BoardManager.Board.gameplay;
            boards[(int)b] = guiBoard;
        }
        Get<BoardManager>().boards = boards;
        // This works only because the map above gives energyTutorial a controller component.
        Get<LevelManager>().energyTutorial = Get<EnergyTutorialController>();
        var languages = Make("LanguageManager", boards[(int)BoardManager.Board.about].content.transform, typeof(LanguageManager)).GetComponent<LanguageManager>();
        languages.buttonsParent = Make("LanguageButtons", languages.transform).transform;
        // There are 24 language buttons, Language0 to Language23, each with an enabled-marker
        // Image and a description Text.
        for (int i = 0; i < 24; i++)
        {
            var button = Make("Language" + i, languages.buttonsParent, typeof(Button));
            Make("LangEnabled", button.transform, typeof(Image));
            Make("TxtDescription", button.transform, typeof(Text));
        }
        // The about board gets four tab animations, Tab0 to Tab3, inside its content.
        Get<AboutBoardController>().tabs = Enumerable.Range(0, 4).Select(i => Make("Tab" + i, boards[(int)BoardManager.Board.about].content.transform, typeof(GuiRectAnim)).GetComponent<GuiRectAnim>()).ToArray();
        Make("DiamondShop", boards[(int)BoardManager.Board.currencyShop].content.transform, typeof(DiamondShopController));
        var shop = Get<CurrencyShopController>();
        // There is one tab object per ShopType name, in value order, made inside the shop board's
        // content.
        shop.tabs = Enum.GetNames(typeof(CurrencyShopController.ShopType)).Select(n => Make(n + "Tab", boards[(int)BoardManager.Board.currencyShop].content.transform)).ToArray();
        // Five fixed slider Y positions, 400 units apart.
        shop.sliderFixedYPosForTabs = new float[] { 0, -400, -800, -1200, -1600 };
        var goldenKeyContent = boards[(int)BoardManager.Board.goldenKeyPopup].content.transform;
        Get<LevelKeysManager>().goldenKeyTrans = Make("GoldenKey", goldenKeyContent).transform;
        // The spinner goes on the waitingForIAP board. That is the board where HasButton refuses
        // the back button.
        var spinner = Make("Indicator", boards[(int)BoardManager.Board.waitingForIAP].content.transform, typeof(Indicator)).GetComponent<Indicator>();
        spinner.rotateSpeed = new[] { 5f };

        // These three builders need the boards array, so they run after it is filled.
        BuildLevelList(boards[(int)BoardManager.Board.level]);
        BuildDailyBonus(boards[(int)BoardManager.Board.dailyBonus]);
        BuildLuckyBox(boards[(int)BoardManager.Board.luckyBox]);
        var pause = Get<PauseBoardController>();
        // The countdown sits directly on the pause board, not inside its Content. Its two flags
        // make it hide at Awake and switch its object off when hidden.
        pause.myTxtAnim = Make("Countdown", boards[(int)BoardManager.Board.pause].transform, typeof(GuiRectAnim)).GetComponent<GuiRectAnim>();
        pause.myTxtAnim.hideImmediatelyAtAwake = pause.myTxtAnim.disableObjectOnHide = true;
        pause.myTxt0 = Make("CountdownTxt0", pause.myTxtAnim.transform, typeof(Text)).GetComponent<Text>();
        pause.myTxt1 = Make("CountdownTxt1", pause.myTxtAnim.transform, typeof(Text)).GetComponent<Text>();
    }

    static void BuildLevelList(GuiBoard board)
    {
        var list = Get<LevelSelectBoardController>();
        // The list and the preview both sit in the level board's content. The cards counted by
        // AfterStart are the children of List.
        list.listParent = Make("List", board.content.transform).transform;
        list.levelPreviewParent = Make("LevelPreview", board.content.transform).transform;
        list.previewBallAnim = Make("PreviewBall", list.levelPreviewParent, typeof(Image), typeof(GuiImageAnim), typeof(PlayerPreviewObject)).GetComponent<GuiImageAnim>();
        list.previewShadowAnim = Make("PreviewShadow", list.levelPreviewParent, typeof(Image), typeof(GuiImageAnim)).GetComponent<GuiImageAnim>();
        list.comboNotification = Make("ComboNotification", board.content.transform, typeof(ScaleAnim)).GetComponent<ScaleAnim>();
        list.crownsNotification = Make("CrownsNotification", board.content.transform, typeof(ScaleAnim)).GetComponent<ScaleAnim>();
        // Both notifications hide at Awake.
        list.comboNotification.hideImmediatelyAtAwake = list.crownsNotification.hideImmediatelyAtAwake = true;

        // The card template sits under Prefabs. Its fields are set through SetField because they
        // may be non-public, and each name must match a field of MenuLevelObject.
        var card = Make("LevelCard", prefabs, typeof(MenuLevelObject)).GetComponent<MenuLevelObject>();
        // The unlock buttons sit in the locked look, which the card shows only while its level is locked.
        var locked = Make("lockedLevelOpen", card.transform, typeof(Image));
        SetField(card, "lockedLevelOpen", locked);
        // unlockForKeys sits inside UnlockGroup. This nesting gives the path
        // "UnlockGroup/unlockForKeys" that CardButton looks up.
        SetField(card, "unlockForKeys", Make("unlockForKeys", Make("UnlockGroup", locked.transform).transform));
        // The inner Make returns the unlockForIAP object and the outer one returns TxtPrice. The
        // next line finds unlockForIAP again by name.
        Make("TxtPrice", Make("unlockForIAP", locked.transform).transform, typeof(Text));
        SetField(card, "unlockForIAP", locked.transform.Find("unlockForIAP").gameObject);
        // Both temporary-unlock buttons are direct children of lockedLevelOpen. Their names are
        // the paths that CardButton appends to "lockedLevelOpen/".
        foreach (string button in new[] { "unlockedLevelTemporaryButton", "unlockedLevelTemporaryButtonForDiamonds" })
            SetField(card, button, Make(button, locked.transform));
        SetField(card, "levelStaticImage", Make("levelStaticImage", card.transform, typeof(Image)));
        // These fields are typed Image, so the component is stored, not the GameObject. The
        // GuiImageAnim beside it is left for the card's own scripts.
        SetField(card, "gradientTop", Make("gradientTop", card.transform, typeof(Image), typeof(GuiImageAnim)).GetComponent<Image>());
        SetField(card, "gradientBottom", Make("gradientBottom", card.transform, typeof(Image), typeof(GuiImageAnim)).GetComponent<Image>());
        SetField(card, "objectCombo", Make("objectCombo", card.transform));
        // textCombo is a child of objectCombo, which was made on the line above and is found again
        // here by name.
        SetField(card, "textCombo", Make("textCombo", card.transform.Find("objectCombo"), typeof(Text), typeof(TextTranslator)).GetComponent<Text>());
        SetField(card, "darkModeSwitch", Make("darkModeSwitch", card.transform, typeof(GuiRectAnim), typeof(DarkModeSwitch)).GetComponent<DarkModeSwitch>());
        // Three crown holders, Crown0 to Crown2.
        SetField(card, "crownHolders", Enumerable.Range(0, 3).Select(i => Make("Crown" + i, card.transform, typeof(MenuCrownHolder)).GetComponent<MenuCrownHolder>()).ToArray());
        list.cardTemplate = card;
    }

    static void BuildDailyBonus(GuiBoard board)
    {
        var bonus = Get<DailyBonusController>();
        // The daily bonus board's hot level is level12.
        bonus.hotLevelID = LevelManager.LevelID.level12;
        var card = Make("NewLevel", board.content.transform, typeof(LayoutElement));
        Make("TextLevelName", card.transform, typeof(Text));
        var locked = Make("LockedLevelOpen", card.transform);
        // ButtonUnlock sits inside LockedLevelOpen, and its price text sits inside ButtonUnlock.
        Make("TxtPriceInKeys", Make("ButtonUnlock", locked.transform).transform, typeof(Text));
        // The unlock buttons sit in the locked look, which the board shows only while the hot level is locked.
        bonus.videoButtonObj = Make("videoButtonObj", locked.transform);
        bonus.temporaryUnlockForDiamondsButtonObj = Make("temporaryUnlockForDiamondsButtonObj", locked.transform);
        // The shownButtons entries for the hot-level unlocks read activeInHierarchy. A button
        // there counts as shown only while LockedLevelOpen and NewLevel are active too.
        bonus.unlockAfterGetting100GoldenKeys = Make("unlockAfterGetting100GoldenKeys", locked.transform);
        bonus.buttonIAP = Make("buttonIAP", locked.transform);
        Make("TemporaryUnlockObject", card.transform);
        bonus.newLevelObject = card.transform;
        bonus.staticImageMaskGameObject = Make("StaticImageMask", board.content.transform);
        Make("LevelStaticImage", bonus.staticImageMaskGameObject.transform, typeof(Image));
        // There is one frame per DailyMissionType value, in value order, named "Mission_" plus the
        // value.
        bonus.dailyMissions = Enum.GetValues(typeof(DailyMissionFrame.DailyMissionType)).Cast<DailyMissionFrame.DailyMissionType>()
            .Select(t => Make("Mission_" + t, board.content.transform, typeof(Image), typeof(DailyMissionFrame)).GetComponent<DailyMissionFrame>()).ToArray();
        foreach (DailyMissionFrame frame in bonus.dailyMissions)
        {
            // Each frame's type is its array index cast back to the enum. This matches the value
            // used to name it only when the enum's values run 0, 1, 2 and so on.
            frame.type = (DailyMissionFrame.DailyMissionType)Array.IndexOf(bonus.dailyMissions, frame);
            // Both fields point to one shared three-color array, not to two copies.
            frame.buttonStateColors = frame.buttonStateSecondColors = new[] { Color.white, Color.green, Color.gray };
            Make("TxtProgress", frame.transform, typeof(Text));
            Make("ProgressFill", frame.transform, typeof(Image));
            Make("ProgressBg", frame.transform, typeof(Image));
        }
    }

    static void BuildLuckyBox(GuiBoard board)
    {
        var box = Get<LuckyBoxManager>();
        // Nine rewards. The last three are marked big.
        box.rewards = new[]
        {
            new LuckyBoxManager.Reward { rewardType = LuckyBoxManager.RewardType.coins, rewardValue = 3 },
            new LuckyBoxManager.Reward { rewardType = LuckyBoxManager.RewardType.keys, rewardValue = 2 },
            new LuckyBoxManager.Reward { rewardType = LuckyBoxManager.RewardType.balls, rewardValue = 2 },
            new LuckyBoxManager.Reward { rewardType = LuckyBoxManager.RewardType.tempSkin, rewardValue = 1 },
            new LuckyBoxManager.Reward { rewardType = LuckyBoxManager.RewardType.tempHat, rewardValue = 1 },
            new LuckyBoxManager.Reward { rewardType = LuckyBoxManager.RewardType.partUnlock, rewardValue = 1 },
            new LuckyBoxManager.Reward { rewardType = LuckyBoxManager.RewardType.coins, rewardValue = 20, isBigReward = true },
            new LuckyBoxManager.Reward { rewardType = LuckyBoxManager.RewardType.keys, rewardValue = 10, isBigReward = true },
            new LuckyBoxManager.Reward { rewardType = LuckyBoxManager.RewardType.partUnlock, rewardValue = 1, isBigReward = true },
        };
        box.slotsParent = Make("Slots", board.content.transform).transform;
        // There is one slot per reward, so nine slots, Slot0 to Slot8.
        for (int i = 0; i < box.rewards.Length; i++)
        {
            var slot = Make("Slot" + i, box.slotsParent, typeof(LuckyBoxSlot));
            var chest = Make("Chest", slot.transform);
            Make("SlotHi", slot.transform, typeof(Image));
            // Every chest gets five Image parts, plus BgShadow with a Shadow child made on the
            // next line.
            foreach (string part in new[] { "Up", "Down", "Ico", "Txt", "IcoBig" })
                Make(part, chest.transform, typeof(Image));
            Make("Shadow", Make("BgShadow", chest.transform, typeof(Image)).transform, typeof(Image));
        }
        // The lottery times rise linearly from 0.05 at 0 to 0.4 at 1.
        box.lotteryTimes = AnimationCurve.Linear(0, 0.05f, 1, 0.4f);
        box.diamondsButtonObject = Make("DiamondsButton", board.content.transform);
        box.diamondsButtonDescription = Make("diamondsButtonDescription", box.diamondsButtonObject.transform, typeof(Text)).GetComponent<Text>();
        // Two ray objects are made, named "rays" and "raysBig".
        foreach (LuckyBoxRays rays in new[] { "rays", "raysBig" }.Select(n => Make(n, board.content.transform, typeof(Image), typeof(LuckyBoxRays)).GetComponent<LuckyBoxRays>()))
        {
            SetField(rays, "rayParentA", Make("RaysA", rays.transform, typeof(Image)).transform);
            SetField(rays, "rayParentB", Make("RaysB", rays.transform, typeof(Image)).transform);
            // The object's name is used as the LuckyBoxManager field name. Renaming "rays" or
            // "raysBig" makes this SetField throw.
            SetField(box, rays.name, rays);
        }
    }

    /// <summary>A blank mesh with a plain coloured material, for the level's batching to act on.</summary>
    static GameObject Solid(string name, Transform parent, params Type[] components)
    {
        // The mesh components are added after the caller's components.
        var go = Make(name, parent, components.Concat(new[] { typeof(MeshRenderer), typeof(MeshFilter) }).ToArray());
        go.GetComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Standard")) { color = Color.gray };
        // The mesh has three vertices, all at the origin, and three UVs.
        go.GetComponent<MeshFilter>().sharedMesh = new Mesh { vertices = new Vector3[3], uv = new Vector2[3] };
        return go;
    }

    // The scene's buttons

    /// <summary>The handlers that the scene's buttons call, by the board they sit on, as each
    /// Button's OnClick is wired (Type.Method, with its argument where the button fixes one). The
    /// device's back button works on every board but the store's purchase dialog.</summary>
    static readonly Dictionary<BoardManager.Board, string[]> buttons = new Dictionary<BoardManager.Board, string[]>
    {
        { BoardManager.Board.level, new[] { "MenuLevelObject.OnButtonStartPressed", "DarkModeSwitch.SwitchImmediately", "LevelSelectBoardController.ScrollToLevel",
            "LevelSelectBoardController.UnlockCurrentLevelForKeys", "LevelSelectBoardController.ButtonUnlockForVideo", "LevelSelectBoardController.UnlockLevelIndexForDiamondsTemporary",
            "GameManager.ShowKeysShop", "GameManager.ShowReviveShop", "GameManager.ShowLuckyBox", "CurrencyShopController.Show", "ReviveManager.ButtonEventSpecialOffer",
            "BoardManager.SwitchBoard about", "BoardManager.SwitchBoard wellcomeOffer" } },
        { BoardManager.Board.pause, new[] { "PauseBoardController.StartCountdown", "GameManager.RestartLevel", "GameManager.BackToMenu" } },
        { BoardManager.Board.gameOver, new[] { "GameOverBoard.ButtonRestart", "GameOverBoard.ButtonMenu" } },
        { BoardManager.Board.energy, new[] { "EnergyManager.ShowVideoToRefillEnergy", "EnergyManager.AddEnergyBuy5For100Diamonds", "EnergyManager.AddEnergyButton", "EnergyManager.InfiniteEnergyButton" } },
        { BoardManager.Board.energyTutorial, new[] { "EnergyTutorialController.OkButton", "EnergyTutorialController.DontShowNeverEnergyTutorial" } },
        { BoardManager.Board.currencyShop, new[] { "CurrencyShopController.Show", "CoinsManager.ButtonBuyIAPPack", "CoinsManager.ButtonBuyForVideo",
            "DiamondsManager.BuySmallDiamondsPack", "DiamondsManager.BuyMediumDiamondsPack", "DiamondsManager.BuyBigDiamondsPack", "DiamondsManager.ButtonBuyForVideo",
            "LevelKeysManager.BuyKeyPack", "LevelKeysManager.BuyGoldKeyPack", "LevelKeysManager.ButtonBuyForVideo", "ReviveManager.ButtonBuyIAPPack", "ReviveManager.ButtonBuyForVideo",
            "EnergyManager.ShowVideoToRefillEnergy", "EnergyManager.AddEnergyBuy5For100Diamonds", "EnergyManager.AddEnergyButton", "EnergyManager.InfiniteEnergyButton",
            "GameManager.ButtonBuySpecialOfferSkin" } },
        { BoardManager.Board.dailyBonus, new[] { "DailyBonusController.DailyBonusButtonBack", "DailyBonusController.Button_PlayHotLevel", "DailyBonusController.Button_UnlockHotLevelForKeys",
            "DailyBonusController.Button_UnlockHotLevelIAP", "DailyBonusController.Button_UnlockHotLevelForVideo", "DailyBonusController.Button_UnlockHotLevelForDiamonds",
            "DailyMissionFrame.OnClick", "GameManager.ButtonBuySpecialOfferSkin" } },
        { BoardManager.Board.goldenKeyPopup, new[] { "LevelKeysManager.ButtonDoubleGoldenKeyForVideo", "LevelKeysManager.ButtonCloseGoldenKeyPopup" } },
        { BoardManager.Board.luckyBox, new[] { "LuckyBoxManager.ButtonVideoAd", "LuckyBoxManager.ButtonForDiamonds", "LuckyBoxManager.OkButtonPressed" } },
        { BoardManager.Board.newPlayerFreeGift, new[] { "NewPlayerGiftControler.ButtonCollect" } },
        { BoardManager.Board.wellcomeOffer, new[] { "WellcomeOfferController.OnStarterPackPressed", "WellcomeOfferController.OnProPackPressed" } },
        { BoardManager.Board.about, new[] { "AboutBoardController.ButtonDown_TermsOfService", "AboutBoardController.ButtonDown_PrivacyPolicy", "AboutBoardController.ButtonDown_AdChoices",
            "AboutBoardController.ButtonDown_DataManagment", "AboutBoardController.ButtonDown_DeleteMyData", "AboutBoardController.ButtonDown_DontCollectMyData",
            "AboutBoardController.ButtonDown_Yes", "AboutBoardController.ButtonDown_Cancel", "AboutBoardController.ButtonDown_ContactUs",
            "AboutBoardController.ButtonDown_SendMailContactUs", "LanguageManager.ButtonsChangeLanguage" } },
        { BoardManager.Board.continueFromCheckpoint, new[] { "ContinueFromCheckpointController.BackButton", "ContinueFromCheckpointController.OkButtonCoins",
            "ContinueFromCheckpointController.OkButtonHearts", "ContinueFromCheckpointController.OkButtonHeartsIAP", "ContinueFromCheckpointController.ShowVideoForCoinsButton" } },
    };

    /// <summary>The buttons that the game shows and hides, itself or by their group, and whether each
    /// is shown (the argument: the one that the button passes).</summary>
    static readonly Dictionary<string, Func<string, bool>> shownButtons = new Dictionary<string, Func<string, bool>>
    {
        { "CoinsManager.ButtonBuyForVideo", arg => CoinsManager.Instance.videoAdButton.activeSelf },
        { "DiamondsManager.ButtonBuyForVideo", arg => DiamondsManager.Instance.videoAdButton.activeSelf },
        { "LevelKeysManager.ButtonBuyForVideo", arg => LevelKeysManager.Instance.videoAdButton.activeSelf },
        { "ReviveManager.ButtonBuyForVideo", arg => ReviveManager.Instance.videoAdButton.activeSelf },
        { "EnergyManager.ShowVideoToRefillEnergy", arg => EnergyManager.Instance.buyXEnergyForVideoButtonObject.activeSelf },
        { "EnergyManager.AddEnergyBuy5For100Diamonds", arg => EnergyManager.Instance.buyXEnergyForDiamondsButtonObject.activeSelf },
        { "EnergyManager.AddEnergyButton", arg => EnergyManager.Instance.buyXEnergyButtonObject.activeSelf },
        { "EnergyManager.InfiniteEnergyButton", arg => EnergyManager.Instance.infiniteEnergyButtonObject.activeSelf },
        { "GameManager.ButtonBuySpecialOfferSkin", arg => ReviveManager.Instance.buySkinObjects.Any(b => b.activeSelf) },
        { "GameManager.RestartLevel", arg => Get<PauseBoardController>().buttonRestart.activeSelf },
        { "GameManager.BackToMenu", arg => Get<PauseBoardController>().buttonMenu.activeSelf },
        { "BoardManager.SwitchBoard", arg => arg != "wellcomeOffer" || WellcomeOfferController.Instance.objectsOfWellcomeOffer.All(o => o.activeSelf) },
        { "LuckyBoxManager.ButtonVideoAd", arg => LuckyBoxManager.Instance.videoButtonObject.activeSelf },
        { "LuckyBoxManager.ButtonForDiamonds", arg => LuckyBoxManager.Instance.diamondsButtonObject.activeSelf },
        { "LuckyBoxManager.OkButtonPressed", arg => LuckyBoxManager.Instance.okButtonAfterWin.show },
        { "DailyBonusController.Button_UnlockHotLevelForVideo", arg => DailyBonusController.Instance.videoButtonObj.activeInHierarchy },
        { "DailyBonusController.Button_UnlockHotLevelForDiamonds", arg => DailyBonusController.Instance.temporaryUnlockForDiamondsButtonObj.activeInHierarchy },
        { "DailyBonusController.Button_UnlockHotLevelForKeys", arg => DailyBonusController.Instance.unlockAfterGetting100GoldenKeys.activeInHierarchy },
        { "DailyBonusController.Button_UnlockHotLevelIAP", arg => DailyBonusController.Instance.buttonIAP.activeInHierarchy },
        { "ContinueFromCheckpointController.OkButtonCoins", arg => ContinueFromCheckpointController.Instance.okButtonCoinsObj.activeSelf || ContinueFromCheckpointController.Instance.coinsIAPButton.activeSelf },
        { "ContinueFromCheckpointController.ShowVideoForCoinsButton", arg => ContinueFromCheckpointController.Instance.videoAdButtonCoinsObj.activeSelf },
        { "ContinueFromCheckpointController.OkButtonHearts", arg => ContinueFromCheckpointController.Instance.okButtonHeartsObj.activeSelf },
        { "ContinueFromCheckpointController.OkButtonHeartsIAP", arg => ContinueFromCheckpointController.Instance.heartIAPButton.activeSelf },
        { "AboutBoardController.ButtonDown_DataManagment", arg => AboutBoardController.Instance.dataManagementButtonObject.activeSelf },
        { "LevelSelectBoardController.UnlockCurrentLevelForKeys", arg => CardButton(LevelSelectBoardController.Instance.currentLevelIndexOnList.ToString(), "UnlockGroup/unlockForKeys") },
        { "LevelSelectBoardController.ButtonUnlockForVideo", arg => CardButton(LevelSelectBoardController.Instance.currentLevelIndexOnList.ToString(), "unlockedLevelTemporaryButton") },
        { "LevelSelectBoardController.UnlockLevelIndexForDiamondsTemporary", arg => CardButton(arg, "unlockedLevelTemporaryButtonForDiamonds") },
    };

    static bool CardButton(string index, string button)
    {
        // GameObject.Find returns only active objects, so an inactive card or a missing name makes
        // this false.
        GameObject card = GameObject.Find("LevelCard" + index);
        // The path is taken relative to the card. If the named child is missing, Find returns null
        // and reading .gameObject throws. activeInHierarchy is false whenever lockedLevelOpen or
        // the card is off, so a button counts only while the card shows its locked look.
        return card != null && card.transform.Find("lockedLevelOpen/" + button).gameObject.activeInHierarchy;
    }

    /// <summary>Whether a button on the screen calls the handler (Type.Method) with the argument.</summary>
    public static bool HasButton(string handler, string arg)
    {
        // The board is read at call time, so the answer follows the game's current state.
        BoardManager.Board board = BoardManager.Instance.currentBoard;
        // The back button is handled before the tables, because it is in none of them. It is
        // accepted on every board except waitingForIAP.
        if (handler == "GameManager.BackButton")
            return board != BoardManager.Board.waitingForIAP;
        string[] onBoard;
        Func<string, bool> shown;
        // A board's buttons sit in its controls, which the game takes away while a reward plays; the
        // lucky box's OK comes up over them after the roll.
        return buttons.TryGetValue(board, out onBoard) && (onBoard.Contains(handler) || onBoard.Contains(handler + " " + arg))
            && (BoardManager.Instance.boards[(int)board].controls.activeSelf || handler == "LuckyBoxManager.OkButtonPressed")
            && (!shownButtons.TryGetValue(handler, out shown) || shown(arg));
    }

    // Placeholders

    static GameObject Make(string name, Transform parent, params Type[] components)
    {
        // Every object gets a RectTransform. Image and Text are attached when the GameObject is
        // constructed; every other listed type is added later with AddComponent.
        var go = new GameObject(name, new[] { typeof(RectTransform) }.Concat(components.Where(c => c == typeof(Image) || c == typeof(Text))).ToArray());
        // Passing false keeps the new object's local position, rotation and scale as set, under
        // its parent.
        go.transform.SetParent(parent, false);
        foreach (Type c in components.Where(c => c != typeof(Image) && c != typeof(Text)))
            go.AddComponent(c);
        return go;
    }

    static T Get<T>() where T : Component
    {
        // FindObjectsOfTypeAll also finds objects on inactive parents, which the inactive root
        // during Build requires. First throws InvalidOperationException when none exists yet.
        return Resources.FindObjectsOfTypeAll<T>().First();
    }

    static void SetField(object target, string field, object value)
    {
        // Instance fields of any visibility are found by exact name. When none matches, GetField
        // returns null and SetValue throws NullReferenceException.
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);
    }

    static IEnumerable<FieldInfo> SerializedFields(Type t)
    {
        // The loop walks the class chain up to MonoBehaviour and stops before it. DeclaredOnly
        // makes each class add only its own fields, so a private base field is visited once. A
        // field counts when it is public or marked SerializeField, and HideInInspector excludes
        // it.
        for (; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                if ((f.IsPublic || f.GetCustomAttribute<SerializeField>() != null) && f.GetCustomAttribute<HideInInspector>() == null)
                    yield return f;
    }

    /// <summary>Gives each empty serialized field a blank placeholder named after it, a child of the component.</summary>
    static void Fill(Component c, int depth)
    {
        // Because && binds tighter than ||, this returns when the depth exceeds 3, or for a Brick
        // under Prefabs. Build starts at 0, and each nested Placeholder adds 1, so depths 0 to 3
        // are filled and a Fill at depth 4 stops.
        if (depth > 3 || c.gameObject.transform.IsChildOf(prefabs) && c is Brick) return;
        foreach (FieldInfo f in SerializedFields(c.GetType()))
        {
            object value = f.GetValue(c);
            Type type = f.FieldType;
            if (type.IsArray)
            {
                Type element = type.GetElementType();
                // An array that already has elements, or whose element type is not a Unity object,
                // is left as it is.
                if ((value != null && ((Array)value).Length > 0) || !IsPlaceholderType(element)) continue;
                Array array = Array.CreateInstance(element, 1);
                // An empty or null array gets a single element named after the field plus "0". For
                // example, a null Sprite[] field named "icons" gets one sprite named "icons0".
                array.SetValue(Placeholder(element, f.Name + "0", c, depth), 0);
                f.SetValue(c, array);
            }
            else if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                Type element = type.GetGenericArguments()[0];
                // Lists are treated like arrays: a filled list is left alone, and an empty or null
                // one becomes a new list holding one placeholder.
                if ((value != null && ((IList)value).Count > 0) || !IsPlaceholderType(element)) continue;
                var list = (IList)Activator.CreateInstance(type);
                list.Add(Placeholder(element, f.Name + "0", c, depth));
                f.SetValue(c, list);
            }
            else if (IsPlaceholderType(type) && (value == null || (value is UnityEngine.Object o && !o)))
                f.SetValue(c, Placeholder(type, f.Name, c, depth));
        }
    }

    static bool IsPlaceholderType(Type t)
    {
        // ItemsContainer and Brick fields are never given placeholders.
        return typeof(UnityEngine.Object).IsAssignableFrom(t) && t != typeof(ItemsContainer) && t != typeof(Brick);
    }

    static object Placeholder(Type type, string name, Component owner, int depth)
    {
        // GameObject and Transform placeholders are new children of the owner, named after the
        // field.
        if (type == typeof(GameObject)) return Make(name, owner.transform);
        if (typeof(Transform).IsAssignableFrom(type)) return Make(name, owner.transform).transform;
        if (type == typeof(AudioClip)) return AudioClip.Create(name, 0.3f);
        if (type == typeof(Shader)) return Shader.Find(name);
        if (type == typeof(Material)) return new Material(Shader.Find("Standard"));
        if (type == typeof(Texture) || type == typeof(Texture2D)) return new Texture2D(1, 1);
        if (type == typeof(Sprite)) return Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), Vector2.zero);
        if (type == typeof(Mesh)) return new Mesh();
        // Every Camera field gets the one game camera wired in Build, not a new camera.
        if (type == typeof(Camera)) return Get<CameraMove>().gameCamera;
        // Unity object types not listed above and not components, such as assets of other kinds,
        // get null. The field then stays empty.
        if (!typeof(Component).IsAssignableFrom(type)) return null;
        // Renderer cannot be added as a component, so a Renderer field gets a MeshRenderer.
        Type concrete = type == typeof(Renderer) ? typeof(MeshRenderer) : type;
        var needs = new List<Type>();
        // These components get their Image or Text at construction, ahead of the component itself
        // on the same object.
        if (concrete == typeof(GuiImageAnim)) needs.Add(typeof(Image));
        if (concrete == typeof(GuiTextAnim) || concrete == typeof(TextTranslator)) needs.Add(typeof(Text));
        needs.Add(concrete);
        var go = Make(name, owner.transform, needs.ToArray());
        var component = go.GetComponent(concrete);
        // Only the game's own scripts are filled in turn, one level deeper. Components from Unity
        // or its UI library are left as they were made.
        if (component is MonoBehaviour && concrete.Assembly == typeof(GameManager).Assembly)
            Fill(component, depth + 1);
        return component;
    }

    // What is on screen

    public static void Show()
    {
        BoardManager boards = BoardManager.Instance;
        // The level, brick and progress are printed only while playing, and "paused" only while
        // paused.
        Console.WriteLine("board: " + boards.currentBoard + (GameManager.Instance.playing ? ", playing level " + GameManager.Instance.currentLevelID
            + " at brick " + PlayerMovingTowards.Instance.currentPlayerBrick.arrayDepth + " (" + GameplayProgressController.Instance.currentProgress + "%)" : "")
            + (GameManager.Instance.paused ? ", paused" : ""));
        if (boards.currentBoard == BoardManager.Board.level)
        {
            var list = LevelSelectBoardController.Instance;
            // The level card's line gives its index and the translated name from LevelManager.
            Console.WriteLine("level card " + list.currentLevelIndexOnList + ": " + LevelManager.Instance.GetLevelInfoWithIndex(list.currentLevelIndexOnList).levelNameTranslated);
        }
        // Without the true argument, only texts on active objects are gathered. Disabled or empty
        // texts are dropped as well.
        var texts = boards.boards[(int)boards.currentBoard].GetComponentsInChildren<Text>()
            .Where(t => t.enabled && !string.IsNullOrEmpty(t.text) && (t.GetComponentInParent<MenuLevelObject>() == null
                || t.GetComponentInParent<MenuLevelObject>().transform.GetSiblingIndex() == LevelSelectBoardController.Instance.currentLevelIndexOnList));
        foreach (Text t in texts)
            Console.WriteLine("  " + t.name + ": " + t.text);
        // The current card index is passed as the argument to buttons that fix no argument of
        // their own. For example, UnlockLevelIndexForDiamondsTemporary is checked on the current
        // card.
        string card = LevelSelectBoardController.Instance.currentLevelIndexOnList.ToString();
        string[] onBoard;
        if (buttons.TryGetValue(boards.currentBoard, out onBoard))
            Console.WriteLine("buttons: " + string.Join(", ", onBoard.Where(b => HasButton(b.Split(' ')[0], b.Contains(' ') ? b.Split(' ')[1] : card))));
        // The balances are printed on one line: lives, coins, diamonds, keys, golden keys and
        // hearts.
        Console.WriteLine("lives " + EnergyManager.Instance.GetCurrentEnerdyCounterString() + ", coins " + CoinsManager.Instance.Coins + ", diamonds " + DiamondsManager.Instance.Diamonds
            + ", keys " + LevelKeysManager.Instance.Keys + ", golden keys " + LevelKeysManager.Instance.GoldKeys + ", hearts " + ReviveManager.Instance.Hearts);
    }
}
