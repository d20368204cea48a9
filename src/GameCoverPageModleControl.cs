/*
 * Fills the cover page with randomly chosen scenery and swaps it for the gym model when the Intro
 * button is clicked. It listens on the shared button signal from registration until
 * unregistration. The swap shows a one second loading transition and then changes the music.
 */
using System.Collections.Generic;
using UnityEngine;
using TabTale;
using TabTale.Plugins;
using DG.Tweening;

/// <summary>
/// GameCoverPage's Module UI Control.
/// </summary>
public class GameCoverPageModleControl : GameView {

    [SerializeField]
    private Transform m_ModelParent;
    [SerializeField]
    private List<GameObject> m_SceneModel;

    [Inject]
    public SoundManager soundManager { get; set; }
    protected override void OnRegister()
    {
        base.OnRegister ();

        CocoSignals.cocoUIButtonIdSignal.AddListener(OnUIButtonByIdClick);
        InitSceneModel ();
    }

    protected override void OnUnRegister()
    {
        CocoSignals.cocoUIButtonIdSignal.RemoveListener(OnUIButtonByIdClick);
        base.OnUnRegister();
    }

    private void InitSceneModel()
    {
        RandomModel("decoration_scene");
        RandomModel("Light_scene");
        RandomModel("opera_stage_floor");
    }

    private void RandomModel(string pName)
    {
        // Random.Range with ints excludes the upper bound, so the suffix is 1 to 4, padded to two
        // digits, for example "Show/Light_scene_03".
        string tName = string.Format("Show/{0}_{1:D2}", pName, Random.Range (1, 5));
        GameObject tObj = CCLoad.LoadGameObject(tName, m_ModelParent, true);
        m_SceneModel.Add(tObj);
    }

    private void OnUIButtonByIdClick(CocoUIButtonId pId)
    {
        switch(pId) {
            case CocoUIButtonId.Intro:
                OnIntroBtnClick();
                break;
        }
    }

    private void OnIntroBtnClick()
    {
        GameObject tLoadingObj = CCLoad.LoadGameObject("Commons/UI Scene Transition", Vector3.zero);
        GameLoadingManager tLoading = tLoadingObj.GetComponentInChildren<GameLoadingManager>();

        // Sends progress from 0 to 1 over one second to the transition screen; only when it
        // finishes is the screen removed and "dance_01" started as looping music.
        LeanTween.value(gameObject, t => CocoSignals.SceneLoadProgress.Dispatch(t), 0f, 1f, 1f)
            .onComplete = () =>
        {
            Destroy(tLoadingObj);
            soundManager.StopSoundLayer(SoundLayer.Music);
            soundManager.PlaySound(new List<string> { "dance_01" }, SoundLayer.Music, true);
        };

        // The random scenery is removed right away, while the transition is still covering the
        // screen.
        foreach(GameObject tObj in m_SceneModel) {
            tObj.SetActive(false);
            Destroy(tObj);
        }

        CCLoad.LoadGameObject("gym_001", m_ModelParent, true);
    }
}
