using System.IO;
using strange.extensions.command.impl;
using TabTale.Plugins;

// Asks the device's photo album for a picture; the one picked is saved as the player's avatar.
public class RequestPickImageByAlbumCommand : Command
{
    [Inject]
    public GamePluginManager pluginManager { get; set; }

    public override void Execute()
    {
        NativeAlbum.PickImage(pTexture =>
        {
            if (pTexture != null)
                File.WriteAllBytes(pluginManager.GetTexturePersistentDataPath(pluginManager.characterAvatarImagePathForBig), pTexture.EncodeToPNG());
        });
    }
}
