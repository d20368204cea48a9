/*
 * Loads the gift grid prefab under a parent and, through AddGiftItem, creates gift cards inside
 * its GridLayoutGroup, which lays them out.
 */
using ZenmeNia;
using TabTale;
using TabTale.Zenmenia;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GameContactGiftItemGrid : GameView
{
    [SerializeField] GridLayoutGroup m_Grid;

    public static GameContactGiftItemGrid Create(Transform pParent)
    {
        GameContactGiftItemGrid tGird = CCLoad.Load<GameContactGiftItemGrid>("GameContactGiftItemGrid", pParent);
        return tGird;
    }

    public void AddGiftItem(ContactGiftData pGiftData)
    {
        GameContactGiftItem.Create(pGiftData, m_Grid.transform);
    }
}
