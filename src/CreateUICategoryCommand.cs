/*
 * Builds the big-category button list for one scene from the injected game data. It keeps only the
 * entries whose target scene matches the injected scene id and clears whatever buttons already sit
 * under the "Gride_BigCategory" grid. It then instantiates one prefab per kept entry and
 * dispatches an init signal with that entry. Finally it sizes the grid from the entry count. In
 * the MakeUp scene it also selects the first category.
 */
using strange.extensions.command.api;
using strange.extensions.command.impl;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using TabTale;

public class CreateUICategoryCommand : Command
{
    [Inject]
    public GameSceneID targetSceneId { get; set; }

    [Inject]
    public GameData gameData { get; set; }

    public override void Execute()
    {
        var uiBigCategoryGroup = gameData.SceneUIBigCategoryGroup;

        // An empty group returns before the grid is touched, so buttons from an earlier run stay
        // on screen.
        if (uiBigCategoryGroup.Count == 0)
            return;

        List<CocoUICategoryData> datas = new List<CocoUICategoryData>();

        foreach (var data in uiBigCategoryGroup)
        {
            if (data.targetSceneId == targetSceneId)
            {
                datas.Add(data);
            }
        }

        GridLayoutGroup girdBigCategory = GameObject.Find("Gride_BigCategory").GetComponent<GridLayoutGroup>();
        Button[] oldBigCategories = girdBigCategory.transform.GetComponentsInChildren<Button>();

        if (oldBigCategories.Length != 0)
        {
            for (int i = 0; i < oldBigCategories.Length; i++)
            {
                // A button wrapped in an intermediate child has its wrapper destroyed instead of
                // just the button.
                if (oldBigCategories[i].transform.parent != girdBigCategory.transform)
                {
                    GameObject.Destroy(oldBigCategories[i].transform.parent.gameObject);
                }
                else
                {
                    GameObject.Destroy(oldBigCategories[i].gameObject);
                }
            }
        }

        foreach (var data in datas)
        {
            GameObject tmpObj = Resources.Load(data.categoryPrefabName, typeof(GameObject)) as GameObject;
            GameObject myObj = GameObject.Instantiate(tmpObj);
            myObj.transform.SetParent(girdBigCategory.transform);
            myObj.transform.localScale = Vector3.one;
            myObj.name = data.categoryName;
            // The init signal fires after the object is parented and named.
            CocoSignals.InitUICategoryButtonSignal.Dispatch(data);
        }
        //Set Size
        RectTransform BigCategoryRect = girdBigCategory.GetComponent<RectTransform>();
        // Height is the cells plus the gaps between them. For example, 3 entries with cell height
        // 200 and spacing 20 give 3*200 + 2*20 = 640. Zero entries give minus one spacing.
        float countToHeight = datas.Count * girdBigCategory.cellSize.y + (datas.Count - 1) * girdBigCategory.spacing.y;

        // The 640 case above, and the empty case, take the else branch.
        if (countToHeight > 700f)
        {
            BigCategoryRect.SetHeight(countToHeight);
            // A height of 800 moves the grid to local y = -1200.
            Vector3 ChangePos = Vector3.down * BigCategoryRect.GetHeight() * 1.5f;
            BigCategoryRect.localPosition = ChangePos;
        }
        else
        {
            ScrollRect parentScrollRect = girdBigCategory.GetComponentInParent<ScrollRect>();
            // Detaching the content stops the scroll rect from moving a grid that fits in 700.
            parentScrollRect.content = null;
            BigCategoryRect.SetHeight(700f);
        }

        // The first entry is selected only if it names an item prefab.
        if (datas.Count > 0 && datas[0].itemPrefabName != null && targetSceneId == GameSceneID.MakeUp)
        {
            //Dispatch first Big Category Button
            CocoSignals.UICategoryButtonSelectSignal.Dispatch(datas[0]);
        }
    }
}
