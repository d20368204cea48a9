/*
 * Tests the dress-up character end to end. A booted host's dress controller creates the main
 * character, items taken from the asset config are put on and taken off, and the result is checked
 * three ways: against the renderers under the character, against its dress-up status and against
 * the saved record list. The other tests step frames to drive the turn toward the camera and the
 * animator's states, and read dance timing from the game data singleton.
 */
using System.Collections.Generic;
using System.Linq;
using strange.extensions.injector.api;
using TabTale;
using UnityEngine;
using Xunit;

public class CharacterTests
{
    // An item as the dress-up grid makes it: from its category's holder in the asset config.
    static TallenorAssetData Item(IInjectionBinder pBinder, AssetCategoryType pCategory, string pId)
    {
        // Builds a fresh TallenorAssetData from the holder whose id equals pId, so each call gives
        // a new object even for the same id.
        TallenorAssetData tData = new TallenorAssetData();
        tData.InitAssetData(pBinder.GetInstance<TallenorAssetsManager>().GetTargetCategoryHolder(pCategory).assetsHolderList.Find(holder => holder.id == pId));
        return tData;
    }

    static List<string> Worn(GameCharacterController pCharacter)
    {
        // Only active SkinnedMeshRenderers count, because GetComponentsInChildren without
        // includeInactive skips inactive objects. The names are sorted, so expected lists are
        // written alphabetically.
        return pCharacter.mCharacterTrans.GetComponentsInChildren<SkinnedMeshRenderer>().Select(renderer => renderer.name).OrderBy(id => id).ToList();
    }

    [Fact]
    public void CreateAndDressTheCharacter()
    {
        IInjectionBinder binder = Host.Boot();
        GamePlayerDressController dressController = binder.GetInstance<GamePlayerDressController>();
        GameCharacterController girl = dressController.CreateMainCharacter(true);
        Assert.Same(girl, dressController.mCurCharacterController);
        Assert.Equal(new[] { "arm_001", "eyebrow_001_1", "eyecolor_001_1", "eyelash_002", "eyeshadow_001", "hair_002_1", "hand_001", "head_001", "leg_001", "shoes_001_1", "top_001_1" }, Worn(girl));

        // The asserts after the frame expect top_004_1 in place of both earlier tops and no socks.
        // So a later leotard replaces an earlier one, and removing the socks empties their
        // category.
        girl.RequestNewClothByClothAssetData(Item(binder, AssetCategoryType.Dressup_Leotards, "top_002_1"), true);
        girl.RequestNewClothByClothAssetData(Item(binder, AssetCategoryType.Dressup_Socks, "socks_002_1"), true);
        girl.RequestNewClothByClothAssetData(Item(binder, AssetCategoryType.Dressup_Leotards, "top_004_1"), true);
        girl.RemoveClothByClothAssetData(Item(binder, AssetCategoryType.Dressup_Socks, "socks_002_1"), true);
        // The boy gets top_003_1 here, and the girl's worn list below must not contain it.
        dressController.CreateBoyEntity("Boy").dress.RequestNewClothByDesign("top_003_1", true);
        Host.Frames(1);

        List<string> worn = new List<string> { "arm_001", "eyebrow_001_1", "eyecolor_001_1", "eyelash_002", "eyeshadow_001", "hair_002_1", "hand_001", "head_001", "leg_001", "shoes_001_1", "top_004_1" };
        Assert.Equal(worn, Worn(girl));
        Assert.Equal("top_004_1", girl.GetDressupStatusRef(AssetCategoryType.Dressup_Leotards).targetAssetId);
        Assert.Null(girl.GetDressupStatusRef(AssetCategoryType.Dressup_Socks));
        // The saved record holds the same ids as the renderers. It is sorted here because only its
        // contents are compared.
        Assert.Equal(worn, binder.GetInstance<GameRecordStateModel>().CharacterRecordList.OrderBy(id => id));

        dressController.RemoveCharacterController(GamePlayerDressController.MainCharacterName);
        Host.Frames(1);
        // The old character is removed and a frame passes. The new character must then wear the
        // recorded outfit, not the default one.
        GameCharacterController newGirl = dressController.CreateMainCharacter(true);
        Assert.NotSame(girl, newGirl);
        Assert.Equal(worn, Worn(newGirl));
    }

    [Fact]
    public void CharacterTurnsToTheCameraAndItsAnimatorFollowsItsController()
    {
        IInjectionBinder binder = Host.Boot();
        GameCharacterController girl = binder.GetInstance<GamePlayerDressController>().CreateMainCharacter(true);
        // The camera stands on the +x axis, and the final yaw of 90 degrees points a transform's
        // forward along +x.
        Camera.main.transform.position = new Vector3(5f, 1f, 0f);
        bool faced = false;
        girl.MakeCharacterFaceToCamera(null, () => faced = true);
        Host.Frames(5);
        // IsFacingCamera is true while the turn runs and false once it ends; the callback fires
        // only at the end.
        Assert.True(girl.IsFacingCamera);
        Assert.False(faced);
        Host.Frames(20);
        Assert.True(faced);
        Assert.False(girl.IsFacingCamera);
        Assert.Equal(90f, girl.mCharacterTrans.eulerAngles.y, 2);

        // the controller's first state; a trigger leads to its state once, whose end leads to its next
        Animator animator = girl.GetComponent<Animator>();
        Assert.True(animator.GetCurrentAnimatorStateInfo(0).IsName("Idle"));
        animator.SetTrigger("IsDress");
        Host.Frames(1);
        AnimatorStateInfo state = animator.GetCurrentAnimatorStateInfo(0);
        Assert.True(state.IsName("Blend Tree"));
        Assert.Equal(2f, state.length);
        // 50 frames of 0.05 s are 2.5 s, longer than the 2 s blend tree, so the animator is back
        // in Idle.
        Host.Frames(50, 0.05f);
        Assert.True(animator.GetCurrentAnimatorStateInfo(0).IsName("Idle"));
        // 80 more frames are 4 s. Idle's normalizedTime above 1 shows it has played past one full
        // length.
        Host.Frames(80, 0.05f);
        Assert.True(animator.GetCurrentAnimatorStateInfo(0).IsName("Idle"));
        Assert.True(animator.GetCurrentAnimatorStateInfo(0).normalizedTime > 1f);
    }

    [Fact]
    public void DanceDataGivesTheTimesAndTheTurnBetweenDances()
    {
        GameData gameData = GameData.Instance;
        DanceAnimData dance = gameData.GetDanceAnimDataByIndex(8, SkatingType.Sole);
        Assert.Equal(new List<float> { 2.3f }, dance.jumpTimeList);
        Assert.Equal(new List<float> { 2.9f }, dance.landTimeList);
        // Each pair is read in order: 0 then 1 gives FrontToBack, 2 then 0 gives BackToFront, and
        // 1 then 0 gives the empty string.
        Assert.Equal("FrontToBack", gameData.GetChangeFrontBackState(0, 1, SkatingType.Sole));
        Assert.Equal("BackToFront", gameData.GetChangeFrontBackState(2, 0, SkatingType.Sole));
        Assert.Equal(string.Empty, gameData.GetChangeFrontBackState(1, 0, SkatingType.Sole));
    }
}
