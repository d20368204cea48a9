/*
 * For each active skinned mesh under the character whose name contains "head" (case-sensitive),
 * passes its transform and the injected kit to SetSpaTarget. Several matches call it several
 * times, in child order.
 */
using strange.extensions.command.impl;
using UnityEngine;

// The spa paints the character's head with the bound paint kit.
public class GameSpaSetupCommand : Command
{
    [Inject] public GameMakeupController makeupController { get; set; }
    [Inject] public GamePlayerDressController dressController { get; set; }
    [Inject] public CocoMakeupPaintKit paintKit { get; set; }

    public override void Execute()
    {
        foreach (SkinnedMeshRenderer tMesh in dressController.mCharacterTrans.GetComponentsInChildren<SkinnedMeshRenderer>())
        {
            if (tMesh.name.Contains("head"))
                makeupController.SetSpaTarget(tMesh.transform, paintKit);
        }
    }
}
