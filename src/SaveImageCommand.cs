using System.Collections;
using System.IO;
using strange.extensions.command.impl;
using UnityEngine;

// Saves the screen, once the frame is drawn, as a PNG at the path the signal names (under the persistent data path when it is relative).
public class SaveImageCommand : Command
{
    [Inject]
    public string savePath { get; set; }
    [Inject]
    public GamePluginManager pluginManager { get; set; }

    public override void Execute()
    {
        Retain();
        pluginManager.StartCoroutine(SaveAtEndOfFrame());
    }

    private IEnumerator SaveAtEndOfFrame()
    {
        yield return new WaitForEndOfFrame();
        Texture2D tTexture = ScreenCapture.CaptureScreenshotAsTexture();
        File.WriteAllBytes(Path.Combine(Application.persistentDataPath, savePath), tTexture.EncodeToPNG());
        Object.Destroy(tTexture);
        Release();
    }
}
