/*
 * Tests for the makeup scene and its paint kit. PlaceCameras and PlaceMakeupScene rebuild by hand
 * the camera rig, the canvas, the scroll grids, the drag tool, the hint manager and the scene
 * manager, then add face colliders to the character; the scene tests send pointer events, step
 * frames, and read painted pixel counts, signals, records and hint objects. One test drives
 * GameMakeupController's setup signal directly, and the last one uses TallenorMakeupPaintKit alone
 * with no boot.
 */
using System.Collections.Generic;
using System.Linq;
using strange.extensions.injector.api;
using TabTale;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public class MakeupTests
{
    /// <summary>
    /// Parents the node, sets its local position, then adds a RectTransform so layout and UI
    /// components can sit on it.
    /// </summary>
    internal static GameObject Node(string pName, Transform pParent, Vector3 pLocalPosition = default(Vector3))
    {
        GameObject tNode = new GameObject(pName);
        tNode.transform.SetParent(pParent);
        tNode.transform.localPosition = pLocalPosition;
        tNode.AddComponent<RectTransform>();
        return tNode;
    }

    // The cameras: the 3D camera's rig puts it, at the local position its scene tweens it to, 2 in front of the character's
    // head box (at the origin) looking at it; the UI camera (a pixel a unit) holds the canvas.
    internal static GameObject PlaceCameras(Vector3 pCameraLocal)
    {
        Transform tRig = new GameObject("CameraRig").transform;
        // Rig position plus the 180° turned local offset always puts the camera at (0, 0, 2): with
        // (-0.057, 1.15, 0.5) the rig is at (-0.057, -1.15, 2.5) and the offset turns to (0.057,
        // 1.15, -0.5).
        tRig.position = new Vector3(pCameraLocal.x, -pCameraLocal.y, 2f + pCameraLocal.z);
        tRig.eulerAngles = new Vector3(0f, 180f, 0f);
        Camera.main.transform.SetParent(tRig);
        Camera.main.transform.localPosition = pCameraLocal;
        Camera.main.transform.localRotation = Quaternion.identity;

        GameObject tUI = new GameObject("Camera_UI");
        Camera tUICamera = tUI.AddComponent<Camera>();
        tUICamera.orthographic = true;
        // Half the screen height as orthographic size gives one world unit per pixel.
        tUICamera.orthographicSize = Screen.height / 2f;
        GameObject tCanvas = Node("Canvas", tUI.transform);
        tCanvas.AddComponent<Canvas>();
        tCanvas.AddComponent<CanvasScaler>();
        tCanvas.GetComponent<RectTransform>().SetHeight(768f);
        return tCanvas;
    }

    // The host's part: the MakeUp scene as its file holds it. The canvas holds the category column, the item grid, the drag
    // tool, the hint targets and the hint manager; the scene manager comes last. The face colliders are the head model's (art that is not here).
    public static GameMakeupSceneManager PlaceMakeupScene(IInjectionBinder pBinder)
    {
        // The camera's starting local position; choosing lipstick is expected to move it to
        // (-0.08, 1.18, 0.65).
        GameObject tCanvas = PlaceCameras(new Vector3(-0.057f, 1.15f, 0.5f));
        Node("DragParent", tCanvas.transform);
        // pos1 to pos4 at x 20, 40, 60, 80 and y 100, shared by the drag tool and the hint
        // manager; the hand test treats pos1 as the eye target and pos2 as the lips target.
        Transform[] tPos = Enumerable.Range(1, 4).Select(i => Node("pos" + i, tCanvas.transform, new Vector3(i * 20f, 100f, 0f)).transform).ToArray();
        // Each scroll rect gets a grid child named Gride_ plus the suffix; tests find both grids
        // by these names.
        foreach (string tName in new[] { "CategoryItems", "BigCategory" })
        {
            GameObject tScroll = Node("Scroll_" + tName, tCanvas.transform);
            tScroll.AddComponent<ScrollRect>();
            Node("Gride_" + tName, tScroll.transform).AddComponent<GridLayoutGroup>();
        }
        GameObject tItemGrid = GameObject.Find("Gride_CategoryItems");
        GameObject tHints = Node("GestureParent", tCanvas.transform);
        GameObject tTool = Node("DragToolButton", tCanvas.transform, new Vector3(400f, 0f, 0f));
        Node("ToolImage", tTool.transform).AddComponent<Image>();
        GameMakeupDragToolView tToolView = tTool.AddComponent<GameMakeupDragToolView>();
        tToolView.dragParentPosition = GameObject.Find("DragParent").transform;
        tToolView.pos1 = tPos[0];
        tToolView.pos2 = tPos[1];
        tToolView.pos3 = tPos[2];
        tToolView.pos4 = tPos[3];
        tToolView.GestureParent = tHints;
        GestureManager tHintManager = Node("GestureManager", tCanvas.transform).AddComponent<GestureManager>();
        tHintManager.pos1 = tPos[0];
        tHintManager.pos2 = tPos[1];
        tHintManager.pos3 = tPos[2];
        tHintManager.pos4 = tPos[3];
        tHintManager.transArray = tPos;
        tHintManager.TipPar = tHints.transform;
        tHintManager.gestureParent = tHints;
        tHintManager.itemGride = tItemGrid;
        tHintManager.MainCamera = Camera.main;

        GameObject tRoot = new GameObject("MakeupScene");
        // Kept inactive until every manager field is set, so its Awake and Start see them.
        tRoot.SetActive(false);
        GameMakeupSceneManager tManager = tRoot.AddComponent<GameMakeupSceneManager>();
        tManager.nextButton = Node("NextButton", tRoot.transform);
        tManager.itemsGrideUI = tItemGrid;
        tManager.targetAnimController = Resources.Load<RuntimeAnimatorController>("Animators/Character");
        // Six clear particles with playOnAwake off, so none play until the eraser starts one; the
        // eraser test expects index 4.
        tManager.clearParticle = Enumerable.Range(0, 6).Select(i => Node("ClearParticle" + i, tRoot.transform).AddComponent<ParticleSystem>()).ToArray();
        foreach (ParticleSystem tParticle in tManager.clearParticle)
            tParticle.playOnAwake = false;
        tRoot.SetActive(true);

        Transform tCharacter = pBinder.GetInstance<GamePlayerDressController>().mCharacterTrans;
        // The colliders sit at z 0.55, on the side facing the camera at z 2, where the drag tool's
        // rays can reach them.
        Node("Chun", tCharacter, new Vector3(0f, -0.2f, 0.55f)).AddComponent<BoxCollider>().size = new Vector3(0.2f, 0.1f, 0.05f);
        Node("EyeLeft", tCharacter, new Vector3(0.1f, 0.2f, 0.55f)).AddComponent<BoxCollider>().size = new Vector3(0.1f, 0.05f, 0.05f);
        Node("EyeRight", tCharacter, new Vector3(-0.1f, 0.2f, 0.55f)).AddComponent<BoxCollider>().size = new Vector3(0.1f, 0.05f, 0.05f);
        // Two frames let the manager's Start and first Update run before a test acts.
        Host.Frames(2);
        return tManager;
    }

    internal static PointerEventData Pointer(float pX, float pY, float pDeltaY = 0f)
    {
        // Only a vertical delta can be set; the drag helpers leave it 0 for sideways moves, and
        // the scroll test passes 31 and 40 to make a drag vertical.
        return new PointerEventData(EventSystem.current) { position = new Vector2(pX, pY), delta = new Vector2(0f, pDeltaY) };
    }

    static List<string> Children(string pName)
    {
        return GameObject.Find(pName).transform.GetChildren().Select(child => child.name).ToList();
    }

    [Fact]
    public void EnterTheSceneWithTheCharacterTheFirstCategoryItsItemsAndTheHint()
    {
        IInjectionBinder binder = Host.Boot();
        GameMakeupSceneManager manager = PlaceMakeupScene(binder);

        Assert.Equal(GameSceneID.MakeUp, binder.GetInstance<GameData>().CurSceneID);
        Assert.True(binder.GetInstance<GamePlayerDressController>().mCharacterTrans.gameObject.activeInHierarchy);
        Assert.False(Input.multiTouchEnabled);
        Assert.Equal(Vector3.zero, manager.nextButton.transform.localScale);
        GameMakeupCategoryView[] buttons = GameObject.Find("Gride_BigCategory").GetComponentsInChildren<GameMakeupCategoryView>();
        // Nine category buttons, and only eyeshadow shows its selected sprite.
        Assert.Equal(9, buttons.Length);
        Assert.Equal(new[] { "Makeup_EyeShadow" }, buttons.Where(button => button.GetComponent<Image>().sprite == button.selectSprite).Select(button => button.name));
        Assert.Equal(new[] { "eyeshadow_001", "eyeshadow_002", "eyeshadow_003", "eyeshadow_004", "Makeup_Clear_Item_Prefab(Clone)" }, Children("Gride_CategoryItems"));

        // No hint at 60 frames (1.2 s); one hand by 120 frames.
        Host.Frames(60);
        Assert.Empty(Children("GestureParent"));
        Host.Frames(60);
        Assert.Single(Object.FindObjectsOfType<FeedTipHandView>());
    }
    static Texture2D Filled(int size, Color32 color)
    {
        // Every pixel gets the one colour; Apply is not called, so only the CPU-side pixels are
        // set.
        Texture2D tex = new Texture2D(size, size);
        Color32[] pixels = tex.GetPixels32();
        for (int i = 0; i < pixels.Length; i++) pixels[i] = color;
        tex.SetPixels32(pixels);
        return tex;
    }

    static Color32 Pixel(TallenorMakeupPaintKit kit, Vector2 uv)
    {
        int size = TallenorMakeupPaintKit.CanvasSize;
        // Row-major lookup with row 0 at the bottom: uv is scaled by CanvasSize and truncated, so
        // uv (0.5, 0.1) reads row (int)(0.1 × size), column (int)(0.5 × size).
        return kit.CurrentLayerTexture.GetPixels32()[(int)(uv.y * size) * size + (int)(uv.x * size)];
    }

    internal static void Send<T>(GameObject pTarget, ExecuteEvents.EventFunction<T> pHandler, PointerEventData pData) where T : IEventSystemHandler
    {
        ExecuteEvents.Execute(pTarget, pData, pHandler);
    }

    static GameObject Category(string pName)
    {
        return GameObject.Find("Gride_BigCategory").transform.Find(pName).gameObject;
    }

    [Fact]
    public void CategoryButtonSelectsItsCategoryAndBuildsItsItems()
    {
        IInjectionBinder binder = Host.Boot();
        PlaceMakeupScene(binder);
        Host.Frames(120);
        Assert.Single(Object.FindObjectsOfType<FeedTipHandView>());

        Send(Category("Makeup_Lipstick"), ExecuteEvents.pointerClickHandler, Pointer(0f, 0f));
        Host.Frames(20);

        // The sound with id "1.18" is expected among those played.
        Assert.Contains("1.18", binder.GetInstance<SoundManager>().playedSounds);
        GameMakeupCategoryView[] buttons = GameObject.Find("Gride_BigCategory").GetComponentsInChildren<GameMakeupCategoryView>();
        Assert.Equal(new[] { "Makeup_Lipstick" }, buttons.Where(button => button.GetComponent<Image>().sprite == button.selectSprite).Select(button => button.name));
        Assert.Equal(new[] { "lipstick_001", "lipstick_002", "lipstick_003", "lipstick_004", "Makeup_Clear_Item_Prefab(Clone)" }, Children("Gride_CategoryItems"));
        // Choosing lipstick shows no painting items and removes the idle hand.
        Assert.Empty(Object.FindObjectsOfType<GameMakeupPaintingItemView>());
        Assert.Empty(Object.FindObjectsOfType<FeedTipHandView>());
        Assert.Equal(new Vector3(-0.08f, 1.18f, 0.65f), Camera.main.transform.localPosition);
    }

    [Fact]
    public void TappedItemIsWornUnlessLocked()
    {
        IInjectionBinder binder = Host.Boot();
        PlaceMakeupScene(binder);
        Send(Category("Makeup_Eyebrow"), ExecuteEvents.pointerClickHandler, Pointer(0f, 0f));
        Host.Frames(2);
        GameMakeupClickItemView[] items = Object.FindObjectsOfType<GameMakeupClickItemView>().OrderBy(item => item.name).ToArray();
        GameCharacterController girl = binder.GetInstance<GamePlayerDressController>().mCurCharacterController;
        // index 0 and 3 are free, 1 waits for a video (none is ready), 2 for the store
        Assert.Equal(new[] { false, true, true, false }, items.Select(item => item.mLockekObj.activeSelf));
        int gameOvers = 0;
        binder.GetInstance<GameData>().GameOver.AddListener(() => gameOvers++);

        // Tapping free item 3 puts eyebrow_004_1 on the character, marks only that item selected
        // and raises GameOver once.
        Send(items[3].gameObject, ExecuteEvents.pointerClickHandler, Pointer(0f, 0f));
        Assert.Equal("eyebrow_004_1", girl.GetDressupStatusRef(AssetCategoryType.Makeup_Eyebrow).targetAssetId);
        Assert.Equal(new[] { false, false, false, true }, items.Select(item => item.mSelectObj.activeSelf));
        Assert.Equal(1, gameOvers);

        foreach (int locked in new[] { 1, 2 })
        {
            // Either locked item opens the mini store instead of wearing it; the look and the
            // GameOver count stay as they were.
            Send(items[locked].gameObject, ExecuteEvents.pointerClickHandler, Pointer(0f, 0f));
            Host.Frames(2);
            Assert.True(binder.GetInstance<IModalityManager>().IsModalPresent);
            Assert.Equal("UIPrefabs/MiniStorePrefab", binder.GetInstance<GameMainController>().CurPopupName);
            binder.GetInstance<IModalityManager>().CloseAllModals();
            Host.Frames(2);
        }
        Assert.Equal("eyebrow_004_1", girl.GetDressupStatusRef(AssetCategoryType.Makeup_Eyebrow).targetAssetId);
        Assert.Equal(TallenorStoreType.Mini, binder.GetInstance<GameData>().curTallenorStoreType);
        Assert.Equal(1, gameOvers);
    }

    internal static int Painted(TallenorMakeupPaintKit pKit, int pLayer)
    {
        // Switches the kit's current layer as a side effect, so later calls on the kit work on
        // this layer.
        pKit.SetCurrentCanvasLayer(pLayer);
        // Counts pixels with any alpha, that is, painted ones.
        return pKit.CurrentLayerTexture.GetPixels32().Count(pixel => pixel.a > 0);
    }

    // Press the item, drag it sideways onto the face (the tool's tip is left of and above the finger), let go.
    static void DragOntoFace(GameObject pItem)
    {
        // Every event has zero delta, so the drag reads as sideways, not as a scroll.
        Send(pItem, ExecuteEvents.pointerDownHandler, Pointer(592f, 269f));
        Send(pItem, ExecuteEvents.beginDragHandler, Pointer(592f, 269f));
        foreach (float tX in new[] { 560f, 592f, 600f })
        {
            Send(pItem, ExecuteEvents.dragHandler, Pointer(tX, 269f));
            Host.Frames(1);
        }
        Send(pItem, ExecuteEvents.endDragHandler, Pointer(600f, 269f));
        Send(pItem, ExecuteEvents.pointerUpHandler, Pointer(600f, 269f));
    }

    [Fact]
    public void DraggedItemPaintsItsLayerOnceScoredAndAVerticalDragScrolls()
    {
        IInjectionBinder binder = Host.Boot();
        PlaceMakeupScene(binder);
        GameData gameData = binder.GetInstance<GameData>();
        GameMakeupController controller = binder.GetInstance<GameMakeupController>();
        var stars = new List<int[]>();
        TallenorSignals.GenerateStarSingal.AddListener((coins, scores) => stars.Add(new[] { coins, scores }));
        var over = new List<string>();
        TallenorSignals.makeupCategoryOverSignal.AddListener((category, id) => over.Add(category + " " + id));
        Send(Category("Makeup_Lipgloss"), ExecuteEvents.pointerClickHandler, Pointer(0f, 0f));
        Host.Frames(20);

        GameObject lipgloss = GameObject.Find("lipgloss_002");
        DragOntoFace(lipgloss);
        int lips = Painted(controller.mMakeupKit, 1);
        // Lip paint covers at least 50 × 50 = 2500 pixels and at most a quarter of the canvas.
        Assert.InRange(lips, 50 * 50, TallenorMakeupPaintKit.CanvasSize * TallenorMakeupPaintKit.CanvasSize / 4);
        Assert.True(lipgloss.GetComponent<GameMakeupLipglossItemView>().mSelectObj.activeSelf);
        // A single star event carrying 3 coins and 35 score.
        Assert.Equal(new[] { 3, 35 }, stars.Single());
        Assert.True(binder.GetInstance<GameRecordStateModel>().GetBool("MakeupAchievements_lipgloss_002"));
        Assert.Equal(new[] { "Makeup_Lipgloss lipgloss_002" }, over);
        Assert.Equal(AssetCategoryType.Makeup_Lipgloss, gameData.MakeupToolsRecordList.Last());

        // the same item again paints but scores nothing; a painting item paints its own layer
        DragOntoFace(lipgloss);
        lips = Painted(controller.mMakeupKit, 1);
        Send(Category("Makeup_Cheek"), ExecuteEvents.pointerClickHandler, Pointer(0f, 0f));
        Host.Frames(20);
        DragOntoFace(GameObject.Find("cheek_001"));
        // Cheek paints layer 2 while layer 1 keeps exactly the count from the second lipgloss
        // drag.
        Assert.True(Painted(controller.mMakeupKit, 2) > 0);
        Assert.Equal(lips, Painted(controller.mMakeupKit, 1));
        // Still two: the repeated lipgloss scored nothing, and the first cheek scored once.
        Assert.Equal(2, stars.Count);
        Assert.Equal(new[] { AssetCategoryType.Makeup_Lipgloss, AssetCategoryType.Makeup_Cheek }, gameData.MakeupToolsRecordList.TakeLast(2));

        // a vertical drag scrolls the list and paints nothing
        GameObject cheek = GameObject.Find("cheek_002");
        ScrollRect scroll = cheek.GetComponentInParent<ScrollRect>();
        float scrolled = scroll.verticalNormalizedPosition;
        int cheeks = Painted(controller.mMakeupKit, 2);
        Send(cheek, ExecuteEvents.pointerDownHandler, Pointer(592f, 269f));
        Send(cheek, ExecuteEvents.beginDragHandler, Pointer(592f, 269f));
        // Upward deltas of 31 and 40 make this drag vertical, so the list scrolls instead.
        Send(cheek, ExecuteEvents.dragHandler, Pointer(592f, 300f, 31f));
        Send(cheek, ExecuteEvents.dragHandler, Pointer(592f, 340f, 40f));
        Send(cheek, ExecuteEvents.endDragHandler, Pointer(592f, 340f));
        Assert.NotEqual(scrolled, scroll.verticalNormalizedPosition);
        Assert.Equal(cheeks, Painted(controller.mMakeupKit, 2));
        Assert.Equal(2, stars.Count);
    }

    [Fact]
    public void EraserOverTheLipsClearsTheirLayerOncePerPress()
    {
        IInjectionBinder binder = Host.Boot();
        GameMakeupSceneManager manager = PlaceMakeupScene(binder);
        GameMakeupController controller = binder.GetInstance<GameMakeupController>();
        var cleared = new List<bool>();
        binder.GetInstance<GameData>().makeupClearItemFinihedSignal.AddListener(cleared.Add);
        Send(Category("Makeup_Lipgloss"), ExecuteEvents.pointerClickHandler, Pointer(0f, 0f));
        Host.Frames(20);
        DragOntoFace(GameObject.Find("lipgloss_001"));
        Assert.True(Painted(controller.mMakeupKit, 1) > 0);

        // the eraser's tip is left of and above the finger; the lips are a little below the screen's centre
        GameObject eraser = Object.FindObjectOfType<GameMakeupClearItemView>().gameObject;
        // Two identical presses; each waits 20 frames after the press, then drags the eraser 2
        // pixels over the lips.
        for (int press = 0; press < 2; press++)
        {
            Send(eraser, ExecuteEvents.pointerDownHandler, Pointer(564f, 268f));
            Host.Frames(20);
            Send(eraser, ExecuteEvents.beginDragHandler, Pointer(564f, 268f));
            Send(eraser, ExecuteEvents.dragHandler, Pointer(564f, 268f));
            Send(eraser, ExecuteEvents.dragHandler, Pointer(566f, 268f));
            Send(eraser, ExecuteEvents.endDragHandler, Pointer(566f, 268f));
            Send(eraser, ExecuteEvents.pointerUpHandler, Pointer(566f, 268f));
        }

        Assert.Equal(0, Painted(controller.mMakeupKit, 1));
        // The first press clears paint and reports true; the second finds nothing left and reports
        // false.
        Assert.Equal(new[] { true, false }, cleared);
        Assert.True(manager.clearParticle[4].isPlaying);
        // The sound with id "1.03" is expected among those played.
        Assert.Contains("1.03", binder.GetInstance<SoundManager>().playedSounds);
    }

    [Fact]
    public void IdleHandMovesTowardTheCategoryTargetAndGoesOnPress()
    {
        IInjectionBinder binder = Host.Boot();
        PlaceMakeupScene(binder);
        Vector3 eyes = GameObject.Find("pos1").transform.position;
        Host.Frames(120);
        FeedTipHandView hand = Object.FindObjectOfType<FeedTipHandView>();
        Vector3 start = hand.transform.position;
        // The hand appears after 120 frames but its yours component is still disabled.
        Assert.False(hand.yours.enabled);

        Host.Frames(300);
        Assert.True(hand.yours.enabled);
        // After 300 more frames (6 s) it is enabled and at least 100 squared units closer to the
        // eye target than where it began.
        Assert.True((hand.transform.position - eyes).sqrMagnitude < (start - eyes).sqrMagnitude - 100f);

        // pressing an item takes the hand away; the drag tool shows its own hand toward the lips until it paints
        Send(Category("Makeup_Lipgloss"), ExecuteEvents.pointerClickHandler, Pointer(0f, 0f));
        Host.Frames(130);
        Assert.NotNull(Object.FindObjectOfType<FeedTipHandView>());
        GameObject lipgloss = GameObject.Find("lipgloss_001");
        Send(lipgloss, ExecuteEvents.pointerDownHandler, Pointer(900f, 700f));
        Host.Frames(2);
        // Pressing an item removes the idle hand within two frames.
        Assert.Null(Object.FindObjectOfType<FeedTipHandView>());
        Send(lipgloss, ExecuteEvents.beginDragHandler, Pointer(900f, 700f));
        Send(lipgloss, ExecuteEvents.dragHandler, Pointer(870f, 700f));
        Send(lipgloss, ExecuteEvents.dragHandler, Pointer(860f, 700f));
        GameMakeupGesture toolHand = Object.FindObjectOfType<GameMakeupGesture>();
        Vector3 lips = GameObject.Find("pos2").transform.position;
        float before = (toolHand.transform.position - lips).sqrMagnitude;
        Host.Frames(20);
        // While the item is dragged short of the face, the tool's own hand moves at least 100
        // squared units closer to the lips target in 20 frames.
        Assert.True((toolHand.transform.position - lips).sqrMagnitude < before - 100f);
        Send(lipgloss, ExecuteEvents.dragHandler, Pointer(592f, 269f));
        Host.Frames(1);
        // Once the drag reaches the face and paints, the tool's hand is removed.
        Assert.Null(Object.FindObjectOfType<GameMakeupGesture>());
    }

    [Fact]
    public void SetupBuildsTheStepOfEachCategoryFromTheTable()
    {
        IInjectionBinder binder = Host.Boot();
        GameMakeupController controller = binder.GetInstance<GameMakeupController>();
        Transform target = new GameObject("head").transform;
        // One head transform stands for every target; null is passed for the material names the
        // calls take.
        controller.SetMakeupTarget(target, null);
        controller.SetMakeupEyeShadowTarget(target, null);
        controller.SetMakeupEyeLashTarget(target, null);
        controller.SetMakeupPaintingTarget(target, "_DetailTex");
        controller.SetNailTarget(target);
        Texture2D pattern = new Texture2D(4, 4);
        GameMakeupSetupSignal setup = binder.GetInstance<GameMakeupSetupSignal>();

        // Each row: category, expected step type, layer, canvas mask name, brush size, which step
        // data to read, and which kit must be set up.
        var table = new (AssetCategoryType category, MakeupStepType step, int layer, string mask, float size, System.Func<MakeupStepData> data, TallenorMakeupPaintKit kit)[]
        {
            (AssetCategoryType.Makeup_Lipstick, MakeupStepType.LipStick, 1, "lipstick_mask", 50, () => controller.mCurrMakeupStepData, controller.mMakeupKit),
            (AssetCategoryType.Makeup_Lipgloss, MakeupStepType.LipGloss, 1, "lipstick_mask", 50, () => controller.mCurrMakeupStepData, controller.mMakeupKit),
            (AssetCategoryType.Makeup_Cheek, MakeupStepType.Cheek, 2, "cheek_mask", 100, () => controller.mCurrMakeupStepData, controller.mMakeupKit),
            (AssetCategoryType.Makeup_Eyeline, MakeupStepType.EyeLine, 4, "eyeline_mask", 65, () => controller.mCurrEyeShadowMakeupStepData, controller.mMakeupEyeShadowKit),
            (AssetCategoryType.Makeup_EyeShadow, MakeupStepType.EyeShadow, 3, "eyeshadow_mask", 65, () => controller.mCurrEyeShadowMakeupStepData, controller.mMakeupEyeShadowKit),
            (AssetCategoryType.Makeup_Eyelash, MakeupStepType.Eyelash, 7, "eyelash_mask", 100, () => controller.mCurrEyeLashMakeupStepData, controller.mMakeupEyeLashKit),
            (AssetCategoryType.Makeup_Painting, MakeupStepType.painting, 2, "painting_mask", 100, () => controller.mCurrPaintingMakeupStepData, controller.mMakeupPaintingKit),
            (AssetCategoryType.Nail_Polish, MakeupStepType.Nail_Polish, 8, "nail_polish_mask", 65, () => controller.mCurrNailStepData, controller.mNailKit),
        };
        foreach (var row in table)
        {
            // The same pattern texture goes to every category, so Assert.Same can check it is
            // stored and not replaced.
            setup.Dispatch(row.category, pattern);
            MakeupStepData data = row.data();
            Assert.Equal(row.step, data.stepType);
            Assert.Equal(row.layer, data.layerId);
            Assert.Equal(row.mask, data.canvasMask.name);
            Assert.Equal("brush", data.brushMask.name);
            Assert.Same(pattern, data.patternMask);
            Assert.Equal(row.step, row.kit.CurrentStepType);
            Assert.Equal(row.size, row.kit.CurrentBrush.Size);
        }

        // a category with no row changes nothing
        MakeupStepData lips = controller.mCurrMakeupStepData;
        setup.Dispatch(AssetCategoryType.Makeup_Eyebrow, new Texture2D(4, 4));
        Assert.Same(lips, controller.mCurrMakeupStepData);
        // The kit still reports Cheek, its last setup from the table.
        Assert.Equal(MakeupStepType.Cheek, controller.mMakeupKit.CurrentStepType);
    }

    [Fact]
    public void PaintStampsTheBrushClippedByTheMaskAndFilledByThePattern()
    {
        TallenorMakeupPaintKit kit = new TallenorMakeupPaintKit();
        kit.SetCurrentCanvasLayer(1);
        // the mask shuts the top half of the canvas
        Texture2D mask = Filled(8, new Color32(255, 255, 255, 255));
        Color32[] maskPixels = mask.GetPixels32();
        // Indices 32 to 63 of the 8 × 8 mask are rows 4 to 7, the upper half with rows counted
        // from the bottom.
        for (int i = 32; i < 64; i++) maskPixels[i] = new Color32(0, 0, 0, 0);
        mask.SetPixels32(maskPixels);
        kit.CurrentPaintMask = new TallenorMakeupMask(mask);
        kit.CurrentPattern = new TallenorMakeupPattern(Filled(4, new Color32(200, 10, 20, 255)), TallenorMakeupPattern.FillMode.CanvasArea);
        kit.CurrentBrush = new TallenorMakeupBrush(null) { Size = 60 };
        Assert.False(kit.HavePaint);

        kit.Paint(new Vector2(0.25f, 0.45f));
        Color32 hit = Pixel(kit, new Vector2(0.25f, 0.45f));
        Assert.Equal(new Color32(200, 10, 20, 255), hit);
        // v 0.505 falls in mask row (int)(0.505 × 8) = 4, the first shut row.
        Assert.Equal(0, Pixel(kit, new Vector2(0.25f, 0.505f)).a);  // inside the brush but masked
        Assert.Equal(0, Pixel(kit, new Vector2(0.25f, 0.38f)).a);  // outside the brush
        Assert.True(kit.HavePaint);

        // a stroke joins its points; PaintEnd ends it
        kit.Paint(new Vector2(0.75f, 0.45f));
        // The second point of a stroke joins the first, so the midpoint x 0.5 is painted.
        Assert.Equal(255, Pixel(kit, new Vector2(0.5f, 0.45f)).a);
        kit.PaintEnd();
        kit.Paint(new Vector2(0.25f, 0.1f));
        kit.Paint(new Vector2(0.75f, 0.1f));
        kit.PaintEnd();
        kit.Paint(new Vector2(0.25f, 0.3f));
        // The stroke at v 0.1 is joined and still painted after a new stroke starts at v 0.3.
        Assert.Equal(255, Pixel(kit, new Vector2(0.5f, 0.1f)).a);
        kit.PaintEnd();
        kit.Paint(new Vector2(0.75f, 0.3f));
        // PaintEnd came between the two points at v 0.3, so nothing joins them and the midpoint
        // stays clear.
        Assert.Equal(0, Pixel(kit, new Vector2(0.5f, 0.3f)).a);

        // layers are apart; erasing takes paint away; a reset clears the layer
        kit.SetCurrentCanvasLayer(2);
        // Layer 2 has none of layer 1's paint.
        Assert.False(kit.HavePaint);
        kit.SetCurrentCanvasLayer(1);
        kit.IsEraseMode = true;
        kit.Paint(new Vector2(0.25f, 0.45f));
        kit.PaintEnd();
        Assert.Equal(0, Pixel(kit, new Vector2(0.25f, 0.45f)).a);
        // Erasing clears only around the erased point; the other end of the line keeps its paint.
        Assert.Equal(255, Pixel(kit, new Vector2(0.75f, 0.45f)).a);
        kit.ResetCurrentLayer();
        Assert.False(kit.HavePaint);
    }
}
