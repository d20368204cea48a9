/*
 * Spawns collectible pickups when a signal delivers a count and a total value. OnRegister
 * subscribes to the signal and sizes the stars array from starRange. Each signal starts
 * GenerateArrayStar, which splits the value among count pickups. An even split is handed to
 * GenerateStar; an uneven split is spawned by the same loop with per-pickup shares. Each pickup is
 * loaded from Resources, parented, given its share, and placed at a random x within its range at
 * height y. Pickups appear 0.4 to 0.61 s apart.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using ZenmeNia;
using TabTale;

public class GameGenerateStarView : GameView
{
    /// <summary>
    /// 生成星星的范围
    /// </summary>
    public Vector2[] starRange;
    /// <summary>
    /// Local y at which every pickup spawns.
    /// </summary>
    public float y;
    public string starPerfabName = "Prefabs/Gold";
    public string ParentGameObjectName = "Anchor_Bottom";
    [SerializeField]
    private Transform m_ParentTransform;
    /// <summary>
    /// Holds the latest pickup per slot; later signals overwrite earlier entries.
    /// </summary>
    private GameObject[] stars;

    /// <summary>
    /// Running total of value over all signals. The check comes before the add, so after 60 then 50
    /// the total is 110 and both spawn, but any third signal spawns nothing.
    /// </summary>
    private int allValue = 0;
    
    [Inject]
    public GameData mGameData { get; set; }
    
    /// <summary>
    /// Called by MonoBehaviourView.
    /// </summary>
    protected override void OnRegister()
    {

        base.OnRegister();

        CocoSignals.GenerateStarSingal.AddListener(startGenerateStar);
        // Slot i indexes both starRange and stars, so a count larger than starRange.Length runs
        // past the arrays.
        stars = new GameObject[starRange.Length];

    }

    /// <summary>
    /// Called by MonoBehaviourView.
    /// </summary>
    protected override void OnUnRegister()
    {
        CocoSignals.GenerateStarSingal.RemoveListener(startGenerateStar);
        base.OnUnRegister();
    }


    private void startGenerateStar(int count, int value) {
        StartCoroutine(  GenerateArrayStar(count, value));
    }

    private IEnumerator GenerateStar(int count, int value)
    {
        float randomX = 0;
        for (int i = 0; i < count; i++)
        {
            GameObject star = Instantiate(Resources.Load(starPerfabName, typeof(GameObject))) as GameObject;
            SetStarParent(star);
            // The third and later pickups are mirrored 180 degrees about y, along with their
            // "Gold" child, and flagged isLeft.
            if (i > 1)
            {
                star.transform.Find("Gold").GetComponent<GameGoldMoveView>().isLeft = true;
                star.transform.localEulerAngles = new Vector3(0, 180, 0);
                star.transform.Find("Gold").localEulerAngles = new Vector3(0, 180, 0);
            }
            star.transform.Find("Gold").GetComponent<GameGoldMoveView>().value = value;
            // The float overload picks x anywhere between this slot's min (x) and max (y).
            randomX = UnityEngine.Random.Range(starRange[i].x, starRange[i].y);
            star.transform.localPosition = new Vector3(randomX, y, 10);
            star.transform.localScale = Vector3.one; ;
            //显於最前方(Last Sibling 索引值最大的.. 最後畫出來的)
            star.transform.SetAsLastSibling();
            // Float range, so the pause before the next pickup lies between 0.4 and 0.61 seconds.
            float time = UnityEngine.Random.Range(0.4f, 0.61f);
            stars[i] = star;

            yield return new WaitForSeconds(time);
        }
    }

    private IEnumerator GenerateArrayStar(int count, int value)
    {
        if (allValue >= 100)
        {
            yield break;
        }
        allValue +=  value;
        int[] valueArr = new int[count];
        //能整除 100/10 = 10
        if (value % count == 0)
        {
            // Hands off to GenerateStar with the equal share and ends this coroutine.
            StartCoroutine(GenerateStar(count, value / count));
            yield break;
        }
        else
        {
            // Uneven split: for example, value 11 and count 3 gives 11/2 = 5 to each of the first
            // two pickups and 11%2 = 1 to the last, 11 in total.
            for (int a = 0; a < count - 1; a = a + 1)
            {
                valueArr[a] = value / (count - 1);
            }
            valueArr[count - 1] = value % (count - 1);
        }

        float randomX = 0;
        for (int i = 0; i < count; i++)
        {
            GameObject star = Instantiate(Resources.Load(starPerfabName, typeof(GameObject))) as GameObject;
            SetStarParent(star);
            if (i > 1)
            {
                star.transform.Find("Gold").GetComponent<GameGoldMoveView>().isLeft = true;
                star.transform.localEulerAngles = new Vector3(0, 180, 0);
                star.transform.Find("Gold").localEulerAngles = new Vector3(0, 180, 0);
            }
            star.transform.Find("Gold").GetComponent<GameGoldMoveView>().value = valueArr[i];
            randomX = UnityEngine.Random.Range(starRange[i].x, starRange[i].y);
            star.transform.localPosition = new Vector3(randomX, y, 10);
            star.transform.localScale = Vector3.one; ;
            //显於最前方(Last Sibling 索引值最大的.. 最後畫出來的)
            star.transform.SetAsLastSibling();
            float time = UnityEngine.Random.Range(0.4f, 0.61f);
            stars[i] = star;

            yield return new WaitForSeconds(time);
        }
    }

    private void SetStarParent(GameObject pStar)
    {
        // The serialized parent takes precedence; the name lookup must find an object, because its
        // transform is used directly.
        if (m_ParentTransform == null)
        {
            pStar.transform.SetParent(GameObject.Find(ParentGameObjectName).transform);
        }
        else
        {
            pStar.transform.SetParent(m_ParentTransform);
        }
    }

}
