/*
 * Spawns a gold prefab at a given world position for each GymGenerateStarSignal and tweens it
 * toward flyToTarget. It then plays a sound, reports the value through
 * GoldFlyToScoreBarFinishSignal and destroys the prefab. The listener is added on register and
 * removed on unregister.
 */
using System.Collections;
using UnityEngine;

public class GymGoldFlyView : TabTale.GameView
{
    public GameObject flyToTarget;

    string starPerfabName = "UIPrefabs/GYMGold";

    public string ParentGameObjectName = "Anchor_Middle";

    [Inject]
    public TabTale.SoundManager soundManager { get; set; }

    protected override void OnRegister()
    {
        base.OnRegister();

        TallenorSignals.GymGenerateStarSignal.AddListener(GenerateStar);
    }

    protected override void OnUnRegister()
    {
        TallenorSignals.GymGenerateStarSignal.RemoveListener(GenerateStar);

        base.OnUnRegister();
    }

    private void GenerateStar(int value,Vector3 pos)
    {
        // The prefab is loaded from Resources on each signal, and the parent is found by name, so
        // an object with that name must exist in the scene.
        var star = Instantiate(Resources.Load(starPerfabName, typeof(GameObject))) as GameObject;
        star.transform.SetParent(GameObject.Find(ParentGameObjectName).transform);
        star.transform.position = pos;
        star.transform.localScale = Vector3.one;
        star.transform.SetAsLastSibling();
        LeanTween.move(star,flyToTarget.transform.position,0.4f);

        StartCoroutine(DestoryStar(star,value));
    }

    private IEnumerator DestoryStar(GameObject star,int value)
    {
        // The value is reported and the star removed 0.3 s after the spawn, before the 0.4 s move
        // has finished.
        yield return new WaitForSeconds(0.3f);

        soundManager.PlaySound(CustomSoundMapping.Map.GoldFlyToTarget, TabTale.SoundLayer.Main);
        TallenorSignals.GoldFlyToScoreBarFinishSignal.Dispatch(value);
        Destroy(star.gameObject);
    }
}
