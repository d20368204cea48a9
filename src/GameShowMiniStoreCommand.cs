/*
 * Opens the mini store popup as a non-masked modal with a gift sound, unless isScene is true and
 * the main controller reports the current scene unlocked, in which case it does nothing.
 */
using strange.extensions.command.impl;
using TabTale;
using UnityEngine;

public class GameShowMiniStoreCommand : strange.extensions.command.impl.Command
{
    string mTargetPrefabName = "UIPrefabs/MiniStorePrefab";
    [Inject]
    public IModalityManager modalityManager { get; set;}
    [Inject]
    public SoundManager soundManager { get; set; }
    [Inject]
    public GameMainController mainCtrl { get; set; }
    [Inject]
    public bool isScene { get; set; }

    public override void Execute()
    {
        if (!mainCtrl.getCurSceneLock && isScene) {
            return;
        }
        soundManager.PlaySound(CustomSoundMapping.Map.OpenGift, SoundLayer.Main, false);
        modalityManager.Add(new AppModalHandle(mTargetPrefabName, IModalMaskType.NonMasked), true, false);
    }
}
