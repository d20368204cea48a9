using System.IO;
using strange.extensions.command.impl;
using UnityEngine;

// Saves the screen as a PNG at the path the signal names (under the persistent data path when it is relative).
public class SaveImageCommand : Command
{
    [Inject]
    public string savePath { get; set; }

    public override void Execute()
    {
        File.WriteAllBytes(Path.Combine(Application.persistentDataPath, savePath), ScreenCapture.CaptureScreenshotAsTexture().EncodeToPNG());
    }
}
