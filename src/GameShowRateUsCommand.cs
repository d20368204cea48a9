using strange.extensions.command.impl;
using UnityEngine;

// Opens the rate-us popup; its rate button opens the game's store page; RateUsCloseSignal tells when it has closed.
public class GameShowRateUsCommand : Command
{
    [Inject]
    public GamePluginManager pluginManager { get; set; }
    [Inject]
    public RateUsCloseSignal rateUsCloseSignal { get; set; }

    public override void Execute()
    {
        Retain();
        pluginManager.StartCoroutine(pluginManager.ShowPopupForAnswer("UIPrefabs/RateUsPopup", pAnswer =>
        {
            if (pAnswer == "RateUsRate")
                Application.OpenURL("market://details?id=" + Application.identifier);
            rateUsCloseSignal.Dispatch();
            Release();
        }));
    }
}
