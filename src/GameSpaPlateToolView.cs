/*
 * While registered, the view adds each category from SpaCategoryOverSignal to
 * gameData.listSpaOverCategory, once only. StarScore dispatches GenerateStarSingal with the
 * current scene's coins and the given value, at most once per category.
 */
using System.Collections.Generic;
using TabTale;

// The plate of spa tools: a finished category goes into the spa's over list and gives its coins and score once a visit.
public class GameSpaPlateToolView : GameView
{
    [Inject] public GameData gameData { get; set; }
    [Inject] public GameRecordStateModel recordData { get; set; }

    /// <summary>
    /// Starts empty for each view instance, so a new view can score a category again.
    /// </summary>
    private List<AssetCategoryType> mScoredCategories = new List<AssetCategoryType>();

    protected override void OnRegister()
    {
        base.OnRegister();
        CocoSignals.SpaCategoryOverSignal.AddListener(CategoryOverEvent);
    }

    protected override void OnUnRegister()
    {
        base.OnUnRegister();
        CocoSignals.SpaCategoryOverSignal.RemoveListener(CategoryOverEvent);
    }

    private void CategoryOverEvent(AssetCategoryType pType)
    {
        if (!gameData.listSpaOverCategory.Contains(pType))
            gameData.listSpaOverCategory.Add(pType);
    }

    public void StarScore(AssetCategoryType pType, int pValue)
    {
        if (mScoredCategories.Contains(pType))
            return;
        mScoredCategories.Add(pType);

        // The scene id string is the record key. An absent key gives 0, so the star info for 0 is
        // used.
        SceneStarScore tStarOrCoin = gameData.GetSceneStarInfo(recordData.GetInt(gameData.CurSceneID.ToString()));
        CocoSignals.GenerateStarSingal.Dispatch(tStarOrCoin.Coins, pValue);
    }
}
