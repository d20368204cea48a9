/*
 * One program-wide set of strange signals, grouped by the screen or mini-game in their names, that
 * any class reaches by name to dispatch or to listen. Nothing here adds listeners: senders call
 * Dispatch with the declared argument types, and receivers listen on the same static instance. The
 * fields are static, so a listener stays attached across scene loads until it is removed, and a
 * destroyed view that is still subscribed stays referenced by the signal. TallenorUIButtonView
 * sends the three button signals, in a fixed order, on each click.
 */
using System.Collections.Generic;
using UnityEngine;
using strange.extensions.signal.impl;

/// <summary>
/// Holds no instance state; every member is static.
/// </summary>
public class TallenorSignals
{
    // UI buttons (the Coco names are the same objects)
    public static readonly Signal<TallenorUIButtonId> tallenorUIButtonIdSignal = new Signal<TallenorUIButtonId>();
    /// <summary>
    /// The Coco property returns the readonly Tallenor field itself, so a listener added under
    /// either name hears every dispatch made under either name.
    /// </summary>
    public static Signal<TallenorUIButtonId> cocoUIButtonIdSignal => tallenorUIButtonIdSignal;
    /// <summary>
    /// Carries the clicked button's GameObject name, so buttons that share a name cannot be told
    /// apart on this signal.
    /// </summary>
    public static readonly Signal<string> tallenorUIButtonNameSignal = new Signal<string>();
    public static Signal<string> cocoUIButtonNameSignal => tallenorUIButtonNameSignal;
    /// <summary>
    /// Carries the button view itself and is dispatched last, after the id and name signals for the
    /// same click.
    /// </summary>
    public static readonly Signal<TallenorUIButtonView> TallenorUIButtonSignal = new Signal<TallenorUIButtonView>();
    public static Signal<TallenorUIButtonView> CocoUIButtonSignal => TallenorUIButtonSignal;
    /// <summary>
    /// Has no Coco alias, and TallenorUIButtonView does not dispatch it.
    /// </summary>
    public static readonly Signal<string> tallenorUIButtonHandleNameSignal = new Signal<string>();

    // scene loading
    public static readonly Signal<float> SceneLoadProgress = new Signal<float>();
    public static readonly Signal<bool> SceneLoadProgressFinish = new Signal<bool>();
    public static readonly Signal<bool> sceneLockMaskSignal = new Signal<bool>();

    // categories and items
    public static readonly Signal<TallenorUICategoryData> InitUICategoryButtonSignal = new Signal<TallenorUICategoryData>();
    public static readonly Signal<TallenorUICategoryData> UICategoryButtonSelectSignal = new Signal<TallenorUICategoryData>();
    public static readonly Signal<string> UICategoryButtonSelectByNameSignal = new Signal<string>();
    public static readonly Signal<TallenorAssetData> InitUICategoryItemButtonSignal = new Signal<TallenorAssetData>();
    public static readonly Signal<TallenorAssetData> UICategoryItemButtonSelectSignal = new Signal<TallenorAssetData>();
    public static readonly Signal<TallenorAssetData> InitMakeupDragToolViewSignal = new Signal<TallenorAssetData>();
    /// <summary>
    /// Two-type signals pass both values in one Dispatch call, and listeners take them in the
    /// declared order, category type first.
    /// </summary>
    public static readonly Signal<AssetCategoryType, string> makeupCategoryOverSignal = new Signal<AssetCategoryType, string>();
    public static readonly Signal<AssetCategoryType, bool> ShowOrHideToolTipSignal = new Signal<AssetCategoryType, bool>();
    /// <summary>
    /// Takes no arguments: Dispatch() has no parameters and its listeners are plain Actions.
    /// </summary>
    public static readonly Signal refreshButtonRvSignal = new Signal();
    public static readonly Signal updatePriceSignal = new Signal();
    public static readonly Signal<bool> ShowOrHideMoreAppsSignal = new Signal<bool>();
    public static readonly Signal<string> DressAniPlaySignal = new Signal<string>();

    // rewards
    public static readonly Signal GameGenerGiftSignal = new Signal();
    public static readonly Signal<int, int> GenerateStarSingal = new Signal<int, int>();
    public static readonly Signal<int> GoldFlyToScoreBarFinishSignal = new Signal<int>();
    public static readonly Signal FinishedStarCompleteSignal = new Signal();

    // gestures
    public static readonly Signal<DragGesture> DragGestureSignal = new Signal<DragGesture>();
    public static readonly Signal<PinchGesture> PinchGestureSignal = new Signal<PinchGesture>();
    public static readonly Signal<SwipeGesture> SwipeGestureSignal = new Signal<SwipeGesture>();
    public static readonly Signal<FingerDownEvent> DownEventSignal = new Signal<FingerDownEvent>();
    public static readonly Signal<FingerUpEvent> UpEventSignal = new Signal<FingerUpEvent>();

    // dance show
    public static readonly Signal<DanceStep> processDanceStepSignal = new Signal<DanceStep>();

    // cover shoot
    public static readonly Signal CSRestartSingal = new Signal();

    // contacts
    public static readonly Signal<GameContactRoleItem> ContactGiftButtonClick = new Signal<GameContactRoleItem>();
    public static readonly Signal<ContactMsgEmojiType> OnContactCallTalkEmojiButtonClick = new Signal<ContactMsgEmojiType>();
    public static readonly Signal<ContactMsgTextType> OnContactCallTalkTextButtonClick = new Signal<ContactMsgTextType>();
    public static readonly Signal<ContactGiftData> OnContactGiftItemSendSuccess = new Signal<ContactGiftData>();
    public static readonly Signal<ContactMsgEmojiType> OnContactRoleTalkButtonClick = new Signal<ContactMsgEmojiType>();
    public static readonly Signal OnRankPopupClose = new Signal();

    // spa
    public static readonly Signal<GameObject, Vector3> MoveModelByPosSignal = new Signal<GameObject, Vector3>();
    public static readonly Signal<bool, AssetCategoryType> ShowOrHideSpaPlateSignal = new Signal<bool, AssetCategoryType>();
    public static readonly Signal<bool> SpaNozzleStatusSignal = new Signal<bool>();
    public static readonly Signal<AssetCategoryType> SpaCategoryOverSignal = new Signal<AssetCategoryType>();

    // gym
    public static readonly Signal<int, Vector3> GymClickButtonSignal = new Signal<int, Vector3>();
    public static readonly Signal GymClickPerfectSignal = new Signal();
    public static readonly Signal<int, Vector3> GymGenerateStarSignal = new Signal<int, Vector3>();
    public static readonly Signal GymMissSignal = new Signal();
    public static readonly Signal GymSelectGrade = new Signal();
    public static readonly Signal<int> GymShowSendScoreSignal = new Signal<int>();

    // clinic
    public static readonly Signal<MoveType> ClinicItemUpDownStateSignal = new Signal<MoveType>();
    public static readonly Signal<GameClinicItemId> ClinicPlayAniSignal = new Signal<GameClinicItemId>();
    public static readonly Signal CloseBornGameSignal = new Signal();
    public static readonly Signal<bool> IsClinicCanDragSignal = new Signal<bool>();
    public static readonly Signal PlaySparyAnimSingal = new Signal();
    public static readonly Signal PlayStandLoopSignal = new Signal();
    public static readonly Signal StopPlayStandLoopSignal = new Signal();

    // hair salon
    public static readonly Signal<bool> SalonChangeHairActiveSignal = new Signal<bool>();
    public static readonly Signal<bool> SalonPayItemAnimationSignal = new Signal<bool>();
    public static readonly Signal<bool> SalonPlayIdleAniSignal = new Signal<bool>();
    public static readonly Signal<SalonItemData> SalonSelectItemSignal = new Signal<SalonItemData>();

    // restaurant
    public static readonly Signal<Vector3> RestaurantAddItemModeSignal = new Signal<Vector3>();
    public static readonly Signal<RestaurantTipType, bool> RestaurantCommonTip = new Signal<RestaurantTipType, bool>();
    public static readonly Signal<GameRestaurantItemId> RestaurantFinishGameSignal = new Signal<GameRestaurantItemId>();
    public static readonly Signal<GameRestaurantItemId> RestaurantStartMiniGameSignal = new Signal<GameRestaurantItemId>();
    public static readonly Signal<int, bool> RestaurantGameChangePrevNextBtnVisibleSignal = new Signal<int, bool>();
    public static readonly Signal<bool> RestaurantGameChangeStepSignal = new Signal<bool>();
    public static readonly Signal RestaurantGameHideArrowTipSignal = new Signal();
    public static readonly Signal RestaurantGameHideDragItemSignal = new Signal();
    public static readonly Signal RestaurantGameHideOKSignal = new Signal();
    public static readonly Signal<int> RestaurantGameShowDragItemSignal = new Signal<int>();
    public static readonly Signal<bool> RestaurantGameShowHideDownHandTipSignal = new Signal<bool>();
    public static readonly Signal RestaurantGameShowOKSignal = new Signal();
}
