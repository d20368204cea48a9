/*
 * Drives the restaurant scene end to end on a booted host: PlaceRestaurant builds the scene by
 * hand, and the tests send signals, clicks, swipes and drags the way the player would. Each test
 * dispatches RestaurantStartMiniGameSignal with a dish and then counts frames with Host.Frames,
 * because the mini games, the eating animations and the catalog slide only advance as frames pass.
 * Touch moves the engine pointer, while DragItem and Click send event-system events straight to
 * named objects. OnScreen turns a mini game's model into the screen point that drags aim at.
 * Results are read back from GameData, the scene's parents, the character's Animator and listeners
 * added to the shared signals.
 */
using System.Collections.Generic;
using System.Linq;
using strange.extensions.injector.api;
using TabTale;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// With an eat index of 8 the first dish is raw and the next one cooked, as the first test asserts.
/// With 0, the dishes open the mini games the other tests play.
/// </summary>
public class RestaurantTests
{
    // The host builds the restaurant scene as its scene file holds it: the UI camera, the canvas with the catalog, the back button and
    // the popups' parents, the dishes the character eats, and the manager. The eat type table then stands at pEatIndex (the next dish takes the one after).
    static RestaurantSceneManager PlaceRestaurant(IInjectionBinder binder, int pEatIndex)
    {
        // An orthographic size of half the screen height gives one world unit per pixel, so canvas
        // children and screen points line up. On a 1080-pixel-high screen, for example, the size
        // is 540.
        Camera uiCamera = new GameObject("Camera_UI").AddComponent<Camera>();
        uiCamera.orthographic = true;
        uiCamera.orthographicSize = Screen.height / 2f;
        GameObject canvas = new GameObject("Canvas");
        canvas.AddComponent<RectTransform>().sizeDelta = new Vector2(Screen.width, Screen.height);
        canvas.AddComponent<Canvas>();
        GameObject root = new GameObject("RestaurantSceneManager");
        // The root stays inactive while its fields are wired, because Unity runs the added
        // manager's Awake and OnEnable only when the object is activated below. Activated earlier,
        // the manager would start with null references.
        root.SetActive(false);
        // Every scene object is made under a named parent, so the hierarchy is the one the manager
        // and the tests look up by name.
        GameObject Child(GameObject pParent, string pName)
        {
            GameObject tChild = new GameObject(pName);
            tChild.transform.SetParent(pParent.transform);
            return tChild;
        }
        // Each dish is an Animation on a child of the root, and its clip is looked up by the
        // dish's own name. Its empty bone children go under it, so salad gets Bone001 to Bone004.
        Animation Dish(string pName, params string[] pBones)
        {
            Animation tDish = Child(root, pName).AddComponent<Animation>();
            tDish.clip = tDish.GetClip(pName);
            foreach (string tBone in pBones)
                Child(tDish.gameObject, tBone);
            return tDish;
        }
        RestaurantSceneManager manager = root.AddComponent<RestaurantSceneManager>();
        manager.catalogParent = Child(canvas, "Catalog");
        manager.dialogGameParent = Child(canvas, "DialogGame");
        manager.dialogTopUIParent = Child(canvas, "DialogTopUI");
        manager.btnBack = Child(canvas, "RestaurantBackGame");
        manager.btnBack.AddComponent<TallenorUIButtonView>();
        manager.nextButton = Child(root, "NextButton");
        manager.bubble = Child(root, "Bubble");
        manager.OtamealAni = Dish("eat_oatmeal", "Bone022");
        manager.EggAni = Dish("eat_egg");
        manager.SaladAni = Dish("eat_salad", "Bone001", "Bone002", "Bone003", "Bone004");
        manager.BananaAni = Dish("eat_banana");
        manager.BananaWholeAni = Dish("eat_whole_banana");
        manager.JuiceAni = Dish("eat_juice");
        manager.targetAnimatorController = Resources.Load<RuntimeAnimatorController>("Animators/Restaurant");
        root.SetActive(true);
        // Two frames let Awake, OnEnable and Start run before the eat index is written, so
        // pEatIndex replaces whatever Start set.
        Host.Frames(2);
        // eatIndex is a private instance field, so it is reached through reflection. If no field
        // of that name exists, GetField returns null and the SetValue call throws a
        // NullReferenceException.
        typeof(RestaurantSceneManager).GetField("eatIndex", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(manager, pEatIndex);
        return manager;
    }

    static void Click(string pName)
    {
        // The click goes straight to the named object's click handlers without a raycast, so
        // nothing has to sit under the pointer. GameObject.Find only finds active objects.
        ExecuteEvents.Execute(GameObject.Find(pName), new PointerEventData(EventSystem.current), ExecuteEvents.pointerClickHandler);
    }

    // The finger on the screen: down at the first point, through the others a frame each, then up.
    static void Touch(params Vector2[] pPoints)
    {
        // Each point holds the pointer down for one frame, so the gesture code sees one move per
        // frame. Touch(top, bottom) takes three frames: down at top, moved to bottom, then
        // released at bottom.
        foreach (Vector2 tPoint in pPoints)
        {
            Engine.SetPointer(tPoint, true);
            Host.Frames(1);
        }
        // The release reuses the last point, so lifting the finger adds no movement.
        Engine.SetPointer(pPoints[pPoints.Length - 1], false);
        Host.Frames(1);
    }

    // Drags a mini game's item with the events the event system sends, so that it lands on pTarget (it is held 40 px left of and above the finger).
    static void DragItem(string pItem, Vector2 pTarget)
    {
        GameObject tItem = GameObject.Find(pItem);
        // For a target of (300, 200) the finger goes to (340, 160), which puts the held item on
        // (300, 200).
        PointerEventData tData = new PointerEventData(EventSystem.current) { position = pTarget + new Vector2(40, -40) };
        // All five events carry the same position, so the item moves to the drop point in a single
        // drag step. Pointer up comes before end drag, as in Unity's input module.
        ExecuteEvents.Execute(tItem, tData, ExecuteEvents.pointerDownHandler);
        ExecuteEvents.Execute(tItem, tData, ExecuteEvents.beginDragHandler);
        ExecuteEvents.Execute(tItem, tData, ExecuteEvents.dragHandler);
        ExecuteEvents.Execute(tItem, tData, ExecuteEvents.pointerUpHandler);
        ExecuteEvents.Execute(tItem, tData, ExecuteEvents.endDragHandler);
    }

    // Where a mini game's model camera shows the object.
    static Vector2 OnScreen(string pGame, string pObject)
    {
        // The first Camera under the mini game's root does the projection, and the conversion to
        // Vector2 drops the depth.
        return GameObject.Find(pGame).GetComponentInChildren<Camera>().WorldToScreenPoint(GameObject.Find(pObject).transform.position);
    }

    static bool IsIn(Animator pAnimator, string pState)
    {
        // Only layer 0 is read. During a transition the current state is still the one being left.
        return pAnimator.GetCurrentAnimatorStateInfo(0).IsName(pState);
    }

    [Fact]
    public void ChoosingADishOpensItsMiniGameOrEatsARawOneAtOnce()
    {
        IInjectionBinder binder = Host.Boot();
        GameData gameData = binder.GetInstance<GameData>();
        // Index 8 makes the first salad raw, so it is eaten at once; the second salad is cooked
        // and opens the salad mini game.
        RestaurantSceneManager manager = PlaceRestaurant(binder, 8);
        Animator animator = GamePlayerDressController.Instance.mCharacterTrans.GetComponent<Animator>();
        var stars = new List<int>();
        // The star signal's two arguments are appended as a pair, so one reward shows up as two
        // entries, here { 5, 15 }.
        TallenorSignals.GenerateStarSingal.AddListener((count, value) => stars.AddRange(new[] { count, value }));
        Assert.Equal(GameSceneID.Nail, gameData.CurSceneID);
        Assert.True(IsIn(animator, "Idle"));

        TallenorSignals.RestaurantStartMiniGameSignal.Dispatch(GameRestaurantItemId.Salad);
        // After twenty frames the raw salad is being eaten: no mini game was instantiated and the
        // catalog has slid out to x = 200.
        Host.Frames(20);
        Assert.Equal(RestaurantEatType.Raw, gameData.curRestaurantEatType);
        Assert.Equal(0, manager.dialogGameParent.transform.childCount);
        Assert.True(IsIn(animator, "EatSalad"));
        Assert.Equal(200f, manager.catalogParent.transform.localPosition.x, 1);
        // After 150 more frames the eating is over: the reward has been sent once and the catalog
        // is back at x = 0.
        Host.Frames(150);
        Assert.Equal(new[] { 5, 15 }, stars);
        Assert.Equal(0f, manager.catalogParent.transform.localPosition.x, 1);

        // The same dish again now counts as cooked. The game and its top UI are instantiated under
        // their parents, the back button shows and the character stays idle.
        TallenorSignals.RestaurantStartMiniGameSignal.Dispatch(GameRestaurantItemId.Salad);
        Host.Frames(20);
        Assert.Equal(RestaurantEatType.Cooked, gameData.curRestaurantEatType);
        Assert.Equal(GameRestaurantItemId.Salad, gameData.curRestaurrantItemId);
        Assert.Equal("Feed_Game_Salad", manager.dialogGameParent.transform.GetChild(0).name);
        Assert.Equal("Feed_Game_Salad_TopUI", manager.dialogTopUIParent.transform.GetChild(0).name);
        Assert.True(manager.btnBack.activeSelf);
        Assert.Equal(200f, manager.catalogParent.transform.localPosition.x, 1);
        Assert.True(IsIn(animator, "Idle"));
        bool looked = false;
        // The character reaches the look state at some point while idle in the mini game. The loop
        // polls for up to 400 frames and stops at the first frame the state is seen.
        for (int i = 0; i < 400 && !looked; i++)
        {
            Host.Frames(1);
            looked = IsIn(animator, "look");
        }
        Assert.True(looked);
    }

    [Fact]
    public void BackingOutEmptiesThePopupsAndTheLeftovers()
    {
        IInjectionBinder binder = Host.Boot();
        GameData gameData = binder.GetInstance<GameData>();
        RestaurantSceneManager manager = PlaceRestaurant(binder, 0);
        TallenorSignals.RestaurantStartMiniGameSignal.Dispatch(GameRestaurantItemId.Oatmeal);
        Host.Frames(20);
        // The blueberry dropped on the bowl creates the AddFoodParent that backing out must then
        // remove.
        DragItem("Blueberry", OnScreen("Feed_Game_Oatmeal", "kitchen_oatmeal_002"));
        Assert.NotNull(GameObject.Find("AddFoodParent"));

        // Backing out must destroy both popups, the toppings and their parent, hide the back
        // button and slide the catalog back to 0.
        Click("RestaurantBackGame");
        Host.Frames(20);
        Assert.Equal(0, manager.dialogGameParent.transform.childCount);
        Assert.Equal(0, manager.dialogTopUIParent.transform.childCount);
        Assert.Null(GameObject.Find("AddFoodParent"));
        Assert.All(gameData.porridgeAddFoods, food => Assert.Null(food));
        Assert.False(manager.btnBack.activeSelf);
        Assert.Equal(0f, manager.catalogParent.transform.localPosition.x, 1);
    }

    [Fact]
    public void FinishingADishEatsItAndGivesItsCoins()
    {
        IInjectionBinder binder = Host.Boot();
        GameData gameData = binder.GetInstance<GameData>();
        RestaurantSceneManager manager = PlaceRestaurant(binder, 0);
        Animator animator = GamePlayerDressController.Instance.mCharacterTrans.GetComponent<Animator>();
        var stars = new List<int>();
        TallenorSignals.GenerateStarSingal.AddListener((count, value) => stars.AddRange(new[] { count, value }));
        TallenorSignals.RestaurantStartMiniGameSignal.Dispatch(GameRestaurantItemId.BoiledEgg);
        Host.Frames(20);

        // Closing the egg game at once, without playing it, still eats the egg. No reward is sent
        // until the eating has run its 150 frames, after which the item id goes back to None.
        Click("RestaurantMiniGameClose");
        Host.Frames(2);
        Assert.Equal(0, manager.dialogGameParent.transform.childCount);
        Assert.True(IsIn(animator, "EatEggBanana"));
        Assert.True(manager.EggAni.isPlaying);
        Assert.Empty(stars);
        Host.Frames(150);
        Assert.Equal(new[] { 5, 25 }, stars);
        Assert.True(IsIn(animator, "Idle"));
        Assert.Equal(0f, manager.catalogParent.transform.localPosition.x, 1);
        Assert.Equal(GameRestaurantItemId.None, gameData.curRestaurrantItemId);
    }

    [Fact]
    public void BananaPeelsWithFourDownSwipesThenSlicesWithSix()
    {
        IInjectionBinder binder = Host.Boot();
        // Index 0 gives the cooked banana, whose mini game peels banana_part1 and then slices
        // banana_part3.
        PlaceRestaurant(binder, 0);
        int oks = 0;
        TallenorSignals.RestaurantGameShowOKSignal.AddListener(() => oks++);
        TallenorSignals.RestaurantStartMiniGameSignal.Dispatch(GameRestaurantItemId.Banana);
        Host.Frames(2);
        Animation peel = GameObject.Find("banana_part1").GetComponent<Animation>();
        Vector2 top = new Vector2(500, 500), bottom = new Vector2(500, 300);

        // Each swipe goes straight down 200 px over two frames. The second swipe arrives while
        // clip A01 is still playing and does not advance it, so the peel takes five touches for
        // four clips; the 50-frame waits let each clip end before the next swipe.
        Touch(top, bottom);
        Assert.True(peel.IsPlaying("slice_banana_part+A01"));
        Touch(top, bottom);
        Assert.True(peel.IsPlaying("slice_banana_part+A01"));
        for (int i = 2; i <= 4; i++)
        {
            Host.Frames(50);
            Touch(top, bottom);
            Assert.True(peel.IsPlaying("slice_banana_part+A0" + i));
        }
        // After the fourth peel clip the peel is hidden. Six more down swipes then play slice
        // clips B01 to B06, and the OK signal is sent only after the sixth.
        Host.Frames(150);
        Assert.False(peel.gameObject.activeSelf);
        Animation slices = GameObject.Find("banana_part3").GetComponent<Animation>();
        for (int i = 1; i <= 6; i++)
        {
            Assert.Equal(0, oks);
            Touch(top, bottom);
            Assert.True(slices.IsPlaying("slice_banana_part+B0" + i));
            Host.Frames(30);
        }
        Assert.Equal(1, oks);
    }

    [Fact]
    public void RawBananaIsOnlyPeeledAndEatenWhole()
    {
        IInjectionBinder binder = Host.Boot();
        // Index 8 makes the banana raw, so its mini game only peels banana_peel. Each diagonal
        // swipe plays the next of four peel clips, the fourth sends OK, and closing then eats the
        // banana whole.
        PlaceRestaurant(binder, 8);
        Animator animator = GamePlayerDressController.Instance.mCharacterTrans.GetComponent<Animator>();
        int oks = 0;
        TallenorSignals.RestaurantGameShowOKSignal.AddListener(() => oks++);
        TallenorSignals.RestaurantStartMiniGameSignal.Dispatch(GameRestaurantItemId.Banana);
        Host.Frames(2);
        Animation peel = GameObject.Find("banana_peel").GetComponent<Animation>();
        for (int i = 1; i <= 4; i++)
        {
            Touch(new Vector2(500, 500), new Vector2(400, 300));
            Assert.True(peel.IsPlaying("eating_peel_banana0" + i));
            Host.Frames(50);
        }
        Assert.Equal(1, oks);
        Click("RestaurantMiniGameClose");
        Host.Frames(2);
        Assert.True(IsIn(animator, "EatWholeBanana"));
    }

    [Fact]
    public void EggCracksWithFiveTapsAndOpensWhenTheTopIsDraggedDown()
    {
        IInjectionBinder binder = Host.Boot();
        PlaceRestaurant(binder, 0);
        int oks = 0;
        TallenorSignals.RestaurantGameShowOKSignal.AddListener(() => oks++);
        TallenorSignals.RestaurantStartMiniGameSignal.Dispatch(GameRestaurantItemId.BoiledEgg);
        Host.Frames(2);
        // egg2 stays inactive through the first five taps. After the fifth tap and 100 frames it
        // is active and its top can be dragged.
        for (int i = 0; i < 5; i++)
        {
            Assert.False(GameObject.Find("Food").transform.Find("egg2").gameObject.activeSelf);
            Click("RestaurantGameEggCK");
            Host.Frames(5);
        }
        Host.Frames(100);
        Transform eggTop = GameObject.Find("egg2").transform.Find("top");
        Vector2 start = OnScreen("Feed_Game_Egg", "top");

        // A 60 px drag down moves the top only part of the way and sends no OK. A 400 px drag
        // opens the egg and plays egg2's animation, and 30 frames later OK has been sent with the
        // top at y = 1.38.
        Touch(start, start + new Vector2(0, -10), start + new Vector2(0, -60));
        Assert.InRange(eggTop.localPosition.y, 0.29f, 1.3f);
        Assert.Equal(0, oks);
        Touch(start, start + new Vector2(0, -10), start + new Vector2(0, -400));
        Assert.True(GameObject.Find("egg2").GetComponent<Animation>().isPlaying);
        Host.Frames(30);
        Assert.Equal(1, oks);
        Assert.Equal(1.38f, eggTop.localPosition.y, 2);
    }

    [Fact]
    public void JuiceIsBuiltFromCupStrawAndFruitDroppedOnTheModel()
    {
        IInjectionBinder binder = Host.Boot();
        GameData gameData = binder.GetInstance<GameData>();
        PlaceRestaurant(binder, 0);
        int oks = 0, hidden = 0;
        TallenorSignals.RestaurantGameShowOKSignal.AddListener(() => oks++);
        TallenorSignals.RestaurantGameHideOKSignal.AddListener(() => hidden++);
        TallenorSignals.RestaurantStartMiniGameSignal.Dispatch(GameRestaurantItemId.Juice);
        Host.Frames(2);
        // Button_Model is the drop spot for every juice part. A drop at (5, 5), near the screen
        // corner, is expected to make no cup.
        Vector2 model = OnScreen("Feed_Game_Juice", "Button_Model");
        MeshRenderer CupMesh() { return gameData.restaurantJuiceCup.transform.GetChild(0).GetComponent<MeshRenderer>(); }

        DragItem("Cup", new Vector2(5, 5));
        Host.Frames(1);
        Assert.Null(GameObject.Find("juice_cup"));
        DragItem("Cup", model);
        Host.Frames(50);
        // A dropped cup is moved under Food and scaled to 20 on x.
        Assert.Equal("Food", gameData.restaurantJuiceCup.transform.parent.name);
        Assert.Equal(20f, gameData.restaurantJuiceCup.transform.localScale.x);
        DragItem("Straw", model);
        Host.Frames(50);
        DragItem("Fruit", model);
        Host.Frames(50);
        Assert.Equal(1, oks);
        // Renderer.material copies the material and adds " (Instance)" to its name, hence
        // StartsWith.
        Assert.StartsWith("juice_001", CupMesh().material.name);

        // Stepping back with false removes the fruit but keeps the straw, changes the cup material
        // and sends the hide-OK signal once. Stepping forward with true lets the fruit be dropped
        // again, which sends OK a second time.
        TallenorSignals.RestaurantGameChangeStepSignal.Dispatch(false);
        Host.Frames(50);
        Assert.Null(gameData.restaurantJuiceFruit);
        Assert.NotNull(gameData.restaurantJuiceStraw);
        Assert.StartsWith("juice_005", CupMesh().material.name);
        Assert.Equal(1, hidden);
        TallenorSignals.RestaurantGameChangeStepSignal.Dispatch(true);
        Host.Frames(50);
        DragItem("Fruit", model);
        Host.Frames(50);
        Assert.Equal(2, oks);

        // Closing swaps the cup for another object with no parent; comparing against the kept
        // reference shows it is not the same object. Its animation is playing ten frames later.
        GameObject cup = gameData.restaurantJuiceCup;
        Click("RestaurantMiniGameClose");
        Assert.NotSame(cup, gameData.restaurantJuiceCup);
        Assert.Null(gameData.restaurantJuiceCup.transform.parent);
        Assert.NotNull(gameData.restaurantJuiceYinying);
        Host.Frames(10);
        Assert.True(gameData.restaurantJuiceCup.GetComponent<Animation>().isPlaying);
    }

    [Fact]
    public void JuiceClosedWithOnlyItsCupIsDrunk()
    {
        IInjectionBinder binder = Host.Boot();
        RestaurantSceneManager manager = PlaceRestaurant(binder, 0);
        var stars = new List<int>();
        TallenorSignals.GenerateStarSingal.AddListener((count, value) => stars.AddRange(new[] { count, value }));
        TallenorSignals.RestaurantStartMiniGameSignal.Dispatch(GameRestaurantItemId.Juice);
        Host.Frames(2);
        // Only the cup is dropped before closing, yet the juice is still drunk: the game parent
        // empties and the reward pair { 5, 25 } is sent.
        DragItem("Cup", OnScreen("Feed_Game_Juice", "Button_Model"));
        Host.Frames(50);
        Click("RestaurantMiniGameClose");
        Host.Frames(150);
        Assert.Equal(0, manager.dialogGameParent.transform.childCount);
        Assert.Equal(new[] { 5, 25 }, stars);
    }

    [Fact]
    public void OatmealTurnsAndKeepsTheToppingsDroppedOnIt()
    {
        IInjectionBinder binder = Host.Boot();
        GameData gameData = binder.GetInstance<GameData>();
        PlaceRestaurant(binder, 0);
        int oks = 0;
        TallenorSignals.RestaurantGameShowOKSignal.AddListener(() => oks++);
        TallenorSignals.RestaurantStartMiniGameSignal.Dispatch(GameRestaurantItemId.Oatmeal);
        Host.Frames(2);
        Transform bowl = GameObject.Find("kitchen_oatmeal_002").transform;

        // One drag of (100, 100) through dragUISignal turns the bowl's parent to 300 degrees on y
        // and its grandparent to 359 degrees on x.
        gameData.dragUISignal.Dispatch(1, new Vector3(100, 100, 0));
        Assert.Equal(300f, bowl.parent.localEulerAngles.y, 1);
        Assert.Equal(359f, bowl.parent.parent.localEulerAngles.x, 1);
        // kept is the topping count before the drops. A drop at (5, 5) off the bowl must leave the
        // count unchanged. The drop on the bowl names the new topping after that count, for
        // example oatmeal_blueberry_0 when the list was empty.
        int kept = gameData.porridgeAddFoods.Count;
        DragItem("Blueberry", new Vector2(5, 5));
        Assert.Equal(kept, gameData.porridgeAddFoods.Count);
        DragItem("Blueberry", OnScreen("Feed_Game_Oatmeal", "kitchen_oatmeal_002"));
        Assert.Equal(1, oks);
        GameObject topping = gameData.porridgeAddFoods.Last();
        Assert.Equal("oatmeal_blueberry_" + kept, topping.name);
        // The topping hangs under the current add-food parent, and the bowl also has a direct
        // child of the same name, because Transform.Find with a plain name searches only direct
        // children.
        Assert.Same(gameData.curFeedAddFoodParent.transform, topping.transform.parent);
        Assert.Equal(bowl, bowl.Find("oatmeal_blueberry_" + kept).parent);
    }

    [Fact]
    public void SaladIsCutDroppedInTheBowlToppedAndDecorated()
    {
        IInjectionBinder binder = Host.Boot();
        GameData gameData = binder.GetInstance<GameData>();
        PlaceRestaurant(binder, 0);
        int oks = 0;
        TallenorSignals.RestaurantGameShowOKSignal.AddListener(() => oks++);
        TallenorSignals.RestaurantStartMiniGameSignal.Dispatch(GameRestaurantItemId.Salad);
        // Sixty frames let the salad game come up before the knife is swiped.
        Host.Frames(60);
        Animation knife = GameObject.Find("knife").GetComponent<Animation>();
        // Three upward swipes play the knife clips first, second and third, and two left-to-right
        // swipes then play fouth and end. Each swipe is followed by 55 frames so that its clip
        // ends before the next one.
        foreach (string cut in new[] { "first", "second", "third" })
        {
            Touch(new Vector2(500, 200), new Vector2(500, 450));
            Assert.True(knife.IsPlaying(cut));
            Host.Frames(55);
        }
        foreach (string cut in new[] { "fouth", "end" })
        {
            Touch(new Vector2(300, 300), new Vector2(600, 300));
            Assert.True(knife.IsPlaying(cut));
            Host.Frames(55);
        }
        Host.Frames(50);
        Transform bowl = GameObject.Find("Bowl").transform;
        Vector2 board = OnScreen("Feed_Game_Salad", "board");
        // Dragging the board 200 px left tips the cut lettuce into the bowl: the board is gone and
        // every lettuce piece sits at or below BowlTop on z.
        Touch(board, board + new Vector2(-20, 0), board + new Vector2(-200, 0));
        Host.Frames(40);
        Assert.Null(GameObject.Find("board"));
        Assert.All(bowl.GetComponentsInChildren<Collider>().Where(piece => piece.name.StartsWith("lettuce_piece")),
            piece => Assert.True(piece.transform.localPosition.z <= bowl.Find("BowlTop").localPosition.z));

        Host.Frames(30);
        // The rub alternates x between 500 and 510 at y = 300 over 35 points, which is 36 frames
        // counting the release. One rub leaves the cheese in place, and the second uses it up.
        Vector2[] rub = Enumerable.Range(0, 35).Select(i => new Vector2(500 + 10 * (i % 2), 300)).ToArray();
        Touch(rub);
        Assert.NotNull(GameObject.Find("Cheese"));
        Touch(rub);
        Assert.Null(GameObject.Find("Cheese"));
        Host.Frames(30);
        Touch(new Vector2(500, 300), new Vector2(490, 300), new Vector2(350, 300));
        Host.Frames(60);
        // The records are cleared so that the single tomato drop is the only entry compared; it
        // lands under bowl_ct and sends OK once.
        gameData.SaladTypeRecords.Clear();
        DragItem("Tomato", OnScreen("Feed_Game_Salad", "bowl_collider"));
        Assert.Equal(new[] { SaladDecorateType.Tomato }, gameData.SaladTypeRecords);
        Assert.Equal("bowl_ct", gameData.porridgeAddFoods.Last().transform.parent.name);
        Assert.Equal(1, oks);
    }
}
