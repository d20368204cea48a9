/*
 * Drives the nail and spa tools through a booted host and checks what they leave behind. Each test
 * starts from Host.Boot and takes the game's singletons from the returned binder.
 * PlaceNailSpaScene then builds by hand the scene objects the views look up by name. Pointer
 * events go through the MakeupTests helpers at fixed screen points, and Host.Frames advances time.
 * The tests then read GameData lists, paint kit pixels, camera and transform positions, and
 * signals recorded by added listeners. The shower head test needs only the boot.
 */
using System.Collections.Generic;
using System.Linq;
using strange.extensions.injector.api;
using TabTale;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public class NailSpaTests
{
    /// <summary>
    /// Delegates to MakeupTests.Node, so nodes here are built the same way as in the makeup tests:
    /// named, parented and placed at the given local position.
    /// </summary>
    static GameObject Node(string pName, Transform pParent, Vector3 pLocalPosition = default(Vector3))
    {
        return MakeupTests.Node(pName, pParent, pLocalPosition);
    }

    /// <summary>
    /// Builds pointer data at screen point (pX, pY) with MakeupTests.Pointer and runs the given
    /// handler on the target, as the event system would for one pointer event.
    /// </summary>
    static void Send<T>(GameObject pTarget, ExecuteEvents.EventFunction<T> pHandler, float pX, float pY) where T : IEventSystemHandler
    {
        MakeupTests.Send(pTarget, pHandler, MakeupTests.Pointer(pX, pY));
    }

    // The host's part: what the Nail and Spa scenes hold for these tools (the game's files hold no scene manager of theirs):
    // the main character, the cameras, the scene's category column, the nail drag tool with the nail polish items as a
    // scene makes them, the spa plate with two eye pads and a nose strip, and the water nozzle.
    static GameSpaPlateToolView PlaceNailSpaScene(IInjectionBinder pBinder, GameSceneID pScene)
    {
        // CurSceneID is set before any signal is dispatched, so the category and spa setup below
        // see the requested scene.
        GameData tGameData = pBinder.GetInstance<GameData>();
        tGameData.CurSceneID = pScene;
        // These lists start empty because the tests later assert on exactly what they hold, for
        // instance an empty listSpaOverCategory before the strip is peeled.
        tGameData.listSpaOverCategory.Clear();
        tGameData.listTipCategoryDatas.Clear();
        tGameData.listNoseStripTrans.Clear();
        pBinder.GetInstance<GamePlayerDressController>().CreateMainCharacter(true);
        // The nail test checks that the main camera keeps this local position during a drag and
        // moves only after release.
        Transform tCanvas = MakeupTests.PlaceCameras(new Vector3(0.054f, 1.5f, 0.24f)).transform;
        // Category and the item loop look the grids up by these Gride_ names after the category
        // signal runs, so the scroll and grid pairs must exist before the dispatch.
        foreach (string tName in new[] { "CategoryItems", "BigCategory" })
        {
            GameObject tScroll = Node("Scroll_" + tName, tCanvas);
            tScroll.AddComponent<ScrollRect>();
            Node("Gride_" + tName, tScroll.transform).AddComponent<GridLayoutGroup>();
        }
        pBinder.GetInstance<CreateUICategorySignal>().Dispatch(pScene);
        // The nail test finds this node by name to drag the brush over the nail by itself.
        Node("DragToolButton", tCanvas, new Vector3(400f, 0f, 0f)).AddComponent<GameNailDragToolView>();
        Transform tGrid = GameObject.Find("Gride_CategoryItems").transform;
        // One painting item per nail polish holder, named by the holder's id. The nail test sorts
        // the items by name, so their indices follow the ids.
        foreach (TallenorAssetsHolder tHolder in pBinder.GetInstance<TallenorAssetsManager>().GetTargetCategoryHolder(AssetCategoryType.Nail_Polish).assetsHolderList)
        {
            GameObject tItem = Object.Instantiate(Resources.Load<GameObject>("UIPrefabs/Nail_Painting_Item_Prefab"));
            tItem.transform.SetParent(tGrid);
            tItem.name = tHolder.id;
            TallenorAssetData tData = new TallenorAssetData();
            tData.InitAssetData(tHolder);
            TallenorSignals.InitUICategoryItemButtonSignal.Dispatch(tData);
        }

        // PutOn asserts that a pressed pad is reparented to this node while it is dragged.
        Node("Spa_ToolsDragParent", tCanvas).AddComponent<Image>();
        pBinder.GetInstance<GameSpaSetupSignal>().Dispatch();
        // The plate stays inactive while its views are added and their fields set. Unity defers
        // Awake on an inactive object until activation, so the views wake with hideObjs and the
        // other fields already assigned.
        GameObject tPlate = Node("Plate", tCanvas, new Vector3(0f, -200f, 0f));
        tPlate.SetActive(false);
        GameSpaPlateToolView tPlateView = tPlate.AddComponent<GameSpaPlateToolView>();
        for (int i = 0; i < 2; i++)
        {
            // Pads sit at local x -300 and -200, 100 apart, both aimed at the Spa_Mask category.
            GameObject tPad = Node("EyePad" + i, tPlate.transform, new Vector3(-300f + i * 100f, -100f, 0f));
            tPad.AddComponent<CanvasGroup>();
            GameSpaDropItemView tPadView = tPad.AddComponent<GameSpaDropItemView>();
            tPadView.targetCategoryType = AssetCategoryType.Spa_Mask;
            tPadView.hideObjs = new GameObject[0];
        }
        // The strip sits inside its own slot node, and the peel test checks that this parent's
        // scale drops to zero.
        GameObject tStrip = Node("NoseStrip", Node("NoseStripSlot", tPlate.transform).transform, new Vector3(100f, -100f, 0f));
        Node("StripImage", tStrip.transform).AddComponent<Image>();
        GameObject tBar = Node("Bar", tStrip.transform);
        Node("ProcessBar", tBar.transform).AddComponent<Image>();
        tStrip.AddComponent<Image>();
        tStrip.AddComponent<CanvasGroup>();
        GameSpaDropPaintItemView tStripView = tStrip.AddComponent<GameSpaDropPaintItemView>();
        tStripView.targetCategoryType = AssetCategoryType.Spa_Cleanser;
        tStripView.hideObjs = new GameObject[0];
        // The bar image is the one the peel test later finds disabled once the wait is over.
        tStripView.processBarImage = tBar.AddComponent<Image>();
        // A dropped strip lands here, and the test asserts this exact local position.
        tStripView.targetPutPos = new Vector3(0f, 200f, 0f);

        // The nozzle is also inactive while set up. Its Water child carries the particle system
        // and audio source that the rinse test expects to play and stop.
        GameObject tNozzle = new GameObject("Nozzle");
        tNozzle.SetActive(false);
        GameObject tWater = new GameObject("Water");
        tWater.transform.SetParent(tNozzle.transform);
        tWater.AddComponent<ParticleSystem>();
        tWater.AddComponent<AudioSource>();
        GameSpaNozzleItemView tNozzleView = tNozzle.AddComponent<GameSpaNozzleItemView>();
        // The nozzle's tool is the plate view returned to the tests.
        tNozzleView.tool = tPlateView;
        tNozzleView.board = new GameObject("Board");
        // The board starts hidden, and the rinse test expects it shown once the nozzle finishes.
        tNozzleView.board.SetActive(false);
        tPlate.SetActive(true);
        tNozzle.SetActive(true);
        // Two frames let the newly activated views run before any test sends events.
        Host.Frames(2);
        return tPlateView;
    }

    static GameObject Category(string pName)
    {
        return GameObject.Find("Gride_BigCategory").transform.Find(pName).gameObject;
    }

    /// <summary>
    /// A category counts as selected when its button's Image shows the view's selectSprite.
    /// </summary>
    static bool Selected(string pCategory)
    {
        GameMakeupCategoryView tButton = Category(pCategory).GetComponent<GameMakeupCategoryView>();
        return tButton.GetComponent<Image>().sprite == tButton.selectSprite;
    }

    /// <summary>
    /// Checks only the current state on animator layer 0 of the main character.
    /// </summary>
    static bool FaceState(IInjectionBinder pBinder, string pState)
    {
        return pBinder.GetInstance<GamePlayerDressController>().mCurCharacterTrans.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName(pState);
    }

    // the spa's paint as a tool would leave it: the whole of one layer painted
    static TallenorMakeupPaintKit PaintSpaLayer(IInjectionBinder pBinder, int pLayer)
    {
        TallenorMakeupPaintKit tKit = pBinder.GetInstance<GameMakeupController>().mSpaKit;
        // Erase mode is switched off so the dab adds paint, because the nozzle leaves the spa kit
        // in erase mode.
        tKit.IsEraseMode = false;
        tKit.SetCurrentCanvasLayer(pLayer);
        tKit.CurrentPaintMask = new TallenorMakeupMask(null);
        tKit.CurrentPattern = new TallenorMakeupPattern(new Texture2D(4, 4), TallenorMakeupPattern.FillMode.CanvasArea);
        tKit.CurrentBrush = new TallenorMakeupBrush(null) { Size = TallenorMakeupPaintKit.CanvasSize * 2 };
        tKit.Paint(new Vector2(0.5f, 0.5f));
        tKit.PaintEnd();
        return tKit;
    }

    [Fact]
    public void NailPolishItemPaintsTheNailUnlessLocked()
    {
        IInjectionBinder binder = Host.Boot();
        PlaceNailSpaScene(binder, GameSceneID.Nail);
        // Expects four items, ordered by their holder ids.
        GameNailPaintingItemView[] items = Object.FindObjectsOfType<GameNailPaintingItemView>().OrderBy(item => item.name).ToArray();
        // index 0 and 1 are free, 2 waits for a video (none is ready), 3 for the store
        Assert.Equal(new[] { false, false, true, true }, items.Select(item => item.mLockekObj.activeSelf));

        GameObject polish = items[1].gameObject;
        Send(polish, ExecuteEvents.pointerDownHandler, 572f, 384f);
        Send(polish, ExecuteEvents.beginDragHandler, 572f, 384f);
        // The drag goes 572, then back to 540, then 572 and 580 at y 384, with a frame after each
        // move.
        foreach (float x in new[] { 540f, 572f, 580f })
        {
            Send(polish, ExecuteEvents.dragHandler, x, 384f);
            Host.Frames(1);
        }
        Host.Frames(20);
        Assert.Equal(new Vector3(0.054f, 1.5f, 0.24f), Camera.main.transform.localPosition);
        Send(polish, ExecuteEvents.endDragHandler, 580f, 384f);
        Send(polish, ExecuteEvents.pointerUpHandler, 580f, 384f);
        Host.Frames(20);

        GameMakeupController controller = binder.GetInstance<GameMakeupController>();
        Assert.Equal("hand_001", controller.NailTarget.name);
        // The lower bound is one 65 by 65 dab, the nail brush size the setup test checks. The
        // upper bound is a quarter of the canvas's pixels.
        Assert.InRange(MakeupTests.Painted(controller.mNailKit, 8), 65 * 65, TallenorMakeupPaintKit.CanvasSize * TallenorMakeupPaintKit.CanvasSize / 4);
        // After release the camera has moved 0.002 down and 0.03 along z from its placed position.
        Assert.Equal(new Vector3(0.054f, 1.498f, 0.27f), Camera.main.transform.localPosition);
        // the brush itself paints too, as the player drags it over the nail
        controller.mNailKit.Reset();
        GameObject brush = GameObject.Find("DragToolButton");
        Send(brush, ExecuteEvents.dragHandler, 580f, 384f);
        Send(brush, ExecuteEvents.endDragHandler, 580f, 384f);
        Assert.True(MakeupTests.Painted(controller.mNailKit, 8) > 0);

        // The store-locked item opens the mini store popup on click and stays locked.
        Send(items[3].gameObject, ExecuteEvents.pointerClickHandler, 0f, 0f);
        Host.Frames(2);
        Assert.Equal("UIPrefabs/MiniStorePrefab", binder.GetInstance<GameMainController>().CurPopupName);
        Assert.True(items[3].mLockekObj.activeSelf);
    }

    [Fact]
    public void NailSetupSetsTheNailStepAndBrush()
    {
        IInjectionBinder binder = Host.Boot();
        GameMakeupController controller = binder.GetInstance<GameMakeupController>();
        // The nail target is set before the setup signal, which fills the step data checked below.
        controller.SetNailTarget(new GameObject("hand_001").transform);
        Texture2D polish = new Texture2D(4, 4);
        binder.GetInstance<GameMakeupSetupSignal>().Dispatch(AssetCategoryType.Nail_Polish, polish);

        Assert.Equal(8, controller.mCurrNailStepData.layerId);
        Assert.Equal("nail_polish_mask", controller.mCurrNailStepData.canvasMask.name);
        // Assert.Same shows that the step keeps the very texture passed in the signal, not a copy.
        Assert.Same(polish, controller.mCurrNailStepData.patternMask);
        Assert.Equal(MakeupStepType.Nail_Polish, controller.mNailKit.CurrentStepType);
        Assert.Equal(65f, controller.mNailKit.CurrentBrush.Size);
    }

    /// <summary>
    /// Presses 50 pixels left of pX at y 600, drags to pX and releases there, then waits 15 frames
    /// for the pad to settle.
    /// </summary>
    static void PutOn(GameObject pPad, float pX)
    {
        Send(pPad, ExecuteEvents.pointerDownHandler, pX - 50f, 600f);
        Assert.Same(GameObject.Find("Spa_ToolsDragParent").transform, pPad.transform.parent);
        Send(pPad, ExecuteEvents.dragHandler, pX, 600f);
        Send(pPad, ExecuteEvents.pointerUpHandler, pX, 600f);
        Host.Frames(15);
    }

    [Fact]
    public void EyePadsGoOnTheEyesAndTheWaterTakesThemBack()
    {
        IInjectionBinder binder = Host.Boot();
        GameSpaPlateToolView plate = PlaceNailSpaScene(binder, GameSceneID.Spa);
        GameData gameData = binder.GetInstance<GameData>();
        GameObject[] pads = { GameObject.Find("EyePad0"), GameObject.Find("EyePad1") };
        Vector3 home = pads[0].transform.localPosition;

        // let go near the left eye's slot
        PutOn(pads[0], 127f);
        Assert.Same(plate.transform, pads[0].transform.parent);
        // Released at screen x 127, the first pad lands at local (-385, 365). The second, released
        // at 322, lands at (-190, 365), the same 195 apart.
        Assert.Equal(new Vector3(-385f, 365f, 0f), pads[0].transform.localPosition);
        Assert.True(gameData.spaDropItemInUse);
        Assert.True(FaceState(binder, "face_blink1"));

        // with an eye still free, the water sends the pad home
        TallenorSignals.SpaNozzleStatusSignal.Dispatch(true);
        Assert.False(gameData.spaDropItemInUse);
        Assert.Equal(home, pads[0].transform.localPosition);
        // Besides its position, the returned pad gets back its full scale and takes raycasts
        // again.
        Assert.Equal(Vector3.one, pads[0].transform.localScale);
        Assert.True(pads[0].GetComponent<CanvasGroup>().blocksRaycasts);

        // with both eyes covered, the plate's signal takes the pads away and the eyes open
        PutOn(pads[0], 127f);
        PutOn(pads[1], 322f);
        Assert.Equal(new Vector3(-190f, 365f, 0f), pads[1].transform.localPosition);
        // Hiding the plate for Spa_Mask is what scales both pads to zero here.
        TallenorSignals.ShowOrHideSpaPlateSignal.Dispatch(false, AssetCategoryType.Spa_Mask);
        Assert.All(pads, pad => Assert.Equal(Vector3.zero, pad.transform.localScale));
        Assert.True(FaceState(binder, "face_blink2"));
    }

    [Fact]
    public void NoseStripCleansThenPeelsOffScoringOnceAndSelectingTheNextCategory()
    {
        IInjectionBinder binder = Host.Boot();
        GameSpaPlateToolView plate = PlaceNailSpaScene(binder, GameSceneID.Spa);
        GameData gameData = binder.GetInstance<GameData>();
        // Layer 3 is painted in full so the strip's drop can be seen to clear it.
        TallenorMakeupPaintKit kit = PaintSpaLayer(binder, 3);
        var stars = new List<int[]>();
        // Records every coins and scores pair the star signal reports, so the test can check that
        // it fires once.
        TallenorSignals.GenerateStarSingal.AddListener((coins, scores) => stars.Add(new[] { coins, scores }));
        GameObject strip = GameObject.Find("NoseStrip");

        // A 10 pixel drag is enough. On release the strip goes to targetPutPos no matter where it
        // was let go.
        Send(strip, ExecuteEvents.pointerDownHandler, 500f, 500f);
        Send(strip, ExecuteEvents.dragHandler, 510f, 500f);
        Send(strip, ExecuteEvents.pointerUpHandler, 510f, 500f);
        Host.Frames(15);
        Assert.Equal(new Vector3(0f, 200f, 0f), strip.transform.localPosition);
        Assert.False(kit.HavePaint);
        Assert.True(gameData.spaDropItemInUse);
        Assert.Contains(AssetCategoryType.Spa_Cleanser, gameData.listTipCategoryDatas);

        // pulled before the bar is full, it stays; after it, it peels off
        Send(strip, ExecuteEvents.beginDragHandler, 510f, 500f);
        Send(strip, ExecuteEvents.endDragHandler, 510f, 500f);
        Assert.Empty(gameData.listSpaOverCategory);
        // 300 frames are enough for the bar to run out and be disabled.
        Host.Frames(300);
        Assert.False(strip.GetComponent<GameSpaDropPaintItemView>().processBarImage.enabled);
        Send(strip, ExecuteEvents.beginDragHandler, 510f, 500f);
        Send(strip, ExecuteEvents.dragHandler, 600f, 500f);
        Send(strip, ExecuteEvents.endDragHandler, 600f, 500f);
        Host.Frames(2);

        Assert.Equal(new[] { AssetCategoryType.Spa_Cleanser }, gameData.listSpaOverCategory);
        Assert.Equal(Vector3.zero, strip.transform.parent.localScale);
        Assert.False(gameData.spaDropItemInUse);
        // One star event of 5 coins and 13 points. Calling StarScore again for the same category
        // adds nothing.
        Assert.Equal(new[] { 5, 13 }, stars.Single());
        plate.StarScore(AssetCategoryType.Spa_Cleanser, 13);
        Assert.Single(stars);
        // Peeling the strip moves the selection on to Spa_Mask.
        Assert.True(Selected("Spa_Mask"));
        Assert.False(Selected("Spa_Cleanser"));
        Assert.Contains("8.06", binder.GetInstance<SoundManager>().playedSounds);
    }

    [Fact]
    public void WaterNozzleRinsesTheFaceAndFinishesOnceItsCheckpointsAreWashed()
    {
        IInjectionBinder binder = Host.Boot();
        PlaceNailSpaScene(binder, GameSceneID.Spa);
        GameData gameData = binder.GetInstance<GameData>();
        GameObject nozzle = GameObject.Find("Nozzle");
        ParticleSystem water = nozzle.GetComponentInChildren<ParticleSystem>();
        // The test reads the alpha of the head's last material, which rises while the water runs
        // and is 0 once the nozzle stops.
        Renderer head = binder.GetInstance<GameMakeupController>().SpaTargetTrans.GetComponent<Renderer>();
        var nozzleOn = new List<bool>();
        TallenorSignals.SpaNozzleStatusSignal.AddListener(nozzleOn.Add);
        var stars = new List<int[]>();
        TallenorSignals.GenerateStarSingal.AddListener((coins, scores) => stars.Add(new[] { coins, scores }));
        // Showing the plate moves the nozzle into place within 15 frames. A squared distance under
        // 1e-8 means within 1e-4 of that point.
        TallenorSignals.ShowOrHideSpaPlateSignal.Dispatch(true, AssetCategoryType.Spa_Cleanser);
        Host.Frames(15);
        Assert.True((new Vector3(0.111f, 1.031f, -0.1141f) - nozzle.transform.localPosition).sqrMagnitude < 1e-8f);
        // cleanser is the full count of layer 7, before any water hits it.
        TallenorMakeupPaintKit kit = PaintSpaLayer(binder, 7);
        int cleanser = MakeupTests.Painted(kit, 7);

        // the water hits 120 left of and 50 above the finger: the middle of the face
        TallenorSignals.MoveModelByPosSignal.Dispatch(nozzle, new Vector3(632f, 334f, 0f));
        Host.Frames(1);
        TallenorSignals.MoveModelByPosSignal.Dispatch(nozzle, new Vector3(640f, 334f, 0f));
        Assert.True(water.isPlaying);
        Assert.True(water.GetComponent<AudioSource>().isPlaying);
        Assert.True(kit.IsEraseMode);
        Assert.InRange(MakeupTests.Painted(kit, 7), 1, cleanser - 150 * 150);
        Assert.True(head.materials.Last().color.a > 0f);
        // The nozzle keeps six checkpoints of its own as texture coordinates.
        Assert.Equal(6, gameData.listSpaNozzlePos.Count);

        // once the paint's own checkpoints are gone (a step no game file takes), each hit washes one of the nozzle's
        // (443 pixels a texture unit on this face; the screen's x runs against the texture's)
        gameData.listSpaPaintPos.Clear();
        // Each checkpoint is turned into a finger point: its offset from the texture centre times
        // 443, with x negated. For example, uv (0.6, 0.5) gives (632 - 44.3, 334) = (587.7, 334).
        // A last hit at uv (0.5, 0.5) follows the six.
        foreach (Vector2 uv in gameData.listSpaNozzlePos.ToArray().Append(new Vector2(0.5f, 0.5f)))
        {
            TallenorSignals.MoveModelByPosSignal.Dispatch(nozzle, new Vector3(632f - (uv.x - 0.5f) * 443f, 334f + (uv.y - 0.5f) * 443f, 0f));
            Host.Frames(1);
        }
        // Washing all the checkpoints scores 5 coins and 12 points once and finishes the cleanser
        // category.
        Assert.Equal(new[] { 5, 12 }, stars.Single());
        Assert.Equal(new[] { AssetCategoryType.Spa_Cleanser }, gameData.listSpaOverCategory);

        // A move whose z is -1 is what stops the water here.
        TallenorSignals.MoveModelByPosSignal.Dispatch(nozzle, new Vector3(640f, 334f, -1f));
        Assert.False(water.isPlaying);
        Assert.False(water.GetComponent<AudioSource>().isPlaying);
        // The status signal went out exactly twice: on at the first hit, off at the stop.
        Assert.Equal(new[] { true, false }, nozzleOn);
        Assert.True(nozzle.GetComponent<GameSpaNozzleItemView>().board.activeSelf);
        Assert.Equal(0f, head.materials.Last().color.a);
        Assert.True(Selected("Spa_Mask"));

        // leaving the spa takes its paint away
        PaintSpaLayer(binder, 3);
        // Destroying the nozzle and waiting a frame turns erase mode off, empties layer 3 and
        // drops the current makeup step.
        Object.Destroy(nozzle);
        Host.Frames(1);
        Assert.False(kit.IsEraseMode);
        Assert.Equal(0, MakeupTests.Painted(kit, 3));
        Assert.Null(binder.GetInstance<GameMakeupController>().mCurrMakeupStepData);
    }

    [Fact]
    public void ShowerHeadRunsAndReportsWhereItsWaterHits()
    {
        Host.Boot();
        GameObject wall = new GameObject("Face");
        // The collider is 0.2 deep and centred at z 3, so its front face is at z 2.9, where the
        // hit is expected.
        wall.AddComponent<BoxCollider>().size = new Vector3(2f, 2f, 0.2f);
        wall.transform.position = new Vector3(0f, 0f, 3f);
        GameObject head = new GameObject("ShowerHead");
        // playOnAwake is off and ShowerEnd is called before any frame, so the shower is stopped
        // when the test first checks it.
        head.AddComponent<ParticleSystem>().playOnAwake = false;
        TallenorMakeupShowerhead shower = head.AddComponent<TallenorMakeupShowerhead>();
        shower.ShowerEnd();
        var hits = new List<Bounds>();
        // Collects the bounds of every hit the shower reports.
        shower.OnShowerCollision = hits.Add;

        Host.Frames(2);
        Assert.False(shower.ShowerIsRunning);
        Assert.Empty(hits);

        shower.ShowerStart();
        Host.Frames(1);
        Assert.True(shower.ShowerIsRunning);
        Assert.Single(hits);
        // One hit on the wall's front face at z 3 - 0.1 = 2.9, reported as a point with zero size.
        Assert.Equal(2.9f, hits[0].center.z, 3);
        Assert.Equal(Vector3.zero, hits[0].size);

        // After ShowerEnd and two more frames, the shower is stopped and no new hit is added.
        shower.ShowerEnd();
        Host.Frames(2);
        Assert.False(shower.ShowerIsRunning);
        Assert.Single(hits);
    }
}
