/*
 * Keeps the newest logged messages and draws them as stacked on-screen labels through one
 * persistent component that Log creates when none exists. Awake keeps only the first instance, and
 * OnGUI draws the shared list on every GUI pass.
 */
using UnityEngine;
using System.Collections.Generic;

public class OnGUIDebug : MonoBehaviour
{

    void Awake()
    {
        if (commonDebug != null)
        {
            Destroy(this);
        }
        else
        {
            commonDebug = this;
            DontDestroyOnLoad(gameObject);
        }
    }

    void Start()
    {
        // Rows are 5% of the screen height from Start onward; before Start runs, the default of 20
        // applies.
        lableHeight = Screen.height * 0.05f;
    }

    void OnGUI()
    {

        for (int i = 0; i < allMessageList.Count; ++i)
        {
            GUI.Label(
             new Rect(0, i * lableHeight,
             1024, lableHeight * 1.1f),
             allMessageList[i]
         );
        }
    }

    public static void Log(object pMessage)
    {
        if (commonDebug == null)
        {
            var tObj = new GameObject("RenreRiaDebug");
            commonDebug = tObj.AddComponent<OnGUIDebug>();
        }
        allMessageList.Add(pMessage.ToString());
        // Only the newest 15 messages are kept, and the oldest is removed first.
        if (allMessageList.Count > 15)
            allMessageList.RemoveAt(0);

    }

    private static OnGUIDebug commonDebug = null;
    private static List<string> allMessageList = new List<string>();
    private static float lableHeight = 20;

}
