/*
 * Works out the score and coin reward for finishing a scene. The values are fixed by scene type,
 * except that the makeup score also depends on the asset and on whether the scene was finished
 * before.
 */
using UnityEngine;

/// <summary>
/// 关卡星级对应的奖励
/// </summary>
public class SceneStarScore 
{
    private int scores;
    private int coins;

    public SceneStarScore(CocoAssetData pAssetData, GameSceneID pSceneID, int pSceneFinishTimes)
    {
        switch (pSceneID)
        {
            case GameSceneID.MakeUp:
                coins = 3;
                scores = 35;
                // A first finish gives 35. After that, targetIndex 0 or any index with remainder 1
                // gives 25, so index 4 gives 25 and index 3 gives 35. pAssetData is read only on
                // this path.
                if (pSceneFinishTimes != 0)
                {
                    if (pAssetData.targetIndex%3 == 1 || pAssetData.targetIndex == 0)
                    {
                        scores = 25;
                    }
                    else
                    {
                        scores = 35;
                    }
                }
                break;
            case GameSceneID.Spa:
                coins = 5;
                scores = 13;
                break;
            case GameSceneID.Clinic:
                coins = 5;
                scores = 13;
                break;
            // Unknown scenes log an error and leave both values at 0.
            default:
                Debug.LogError(string.Format("can't find scene : {0}",pSceneID.ToString()));
                break;
        }
    }

    public int Scores
    {
        get { return scores; }
    }

    public int Coins
    {
        get { return coins; }
    }
}
