using TabTale;

public class GameSpaPlateToolView : GameView
{
    public void StarScore(AssetCategoryType pType, int pValue)
    {
        throw new System.NotImplementedException();
    }
}
